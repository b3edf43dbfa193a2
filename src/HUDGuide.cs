/*
 * Moves HUD children once at start so they keep their horizontal spread when the screen aspect
 * differs from the design aspect, dimensions.x / dimensions.y. The targets are the children of
 * each elementsToControl entry, or this object's own children when that array is empty. Children
 * whose scale is not one only get a warning. With an orthographic camera, positions are also
 * scaled by the current orthographic size over the original one. The original size comes from
 * FovFixer when that component is present. The gizmo draws the design box.
 */
using UnityEngine;

public class HUDGuide : MonoBehaviour {

	public Vector3 dimensions = Vector3.zero;

	public Transform[] elementsToControl;

	private float latestAspectRatio;
	private Camera cachedCamera;

	private float ortograhicSizeFactor;

	private float originalOrtograhicSize;


	void Start () {
		cachedCamera = GetComponent<Camera>();

		ortograhicSizeFactor = 1;
		if(cachedCamera.orthographic)
		{
			FovFixer fovFixer = GetComponent<FovFixer>();
			
			if(fovFixer != null)
			{
				originalOrtograhicSize = fovFixer.GetOriginalOrtographicSize();
			}
			else{
				originalOrtograhicSize = cachedCamera.orthographicSize;
			}

		}

		latestAspectRatio = dimensions.x/dimensions.y;

		if(elementsToControl.Length > 0)
		{
			foreach(Transform t1 in elementsToControl)
			{
				foreach(Transform t2 in t1)
				{
					if(t2.localScale != Vector3.one)
					{
						Debug.LogWarning("Object: "+t2.name+" can not have scale diferent from one. Modify scale in childrens instead of parent");
					}
				}
			}
		}
		else
		{
			foreach(Transform t in transform)
			{
				if(t.localScale != Vector3.one)
				{
					Debug.LogWarning("Object: "+t.name+" can not have scale diferent from one. Modify scale in childrens instead of parent");
				}
			}
		}

		if(cachedCamera.orthographic)
		{
			// Stays 1 for perspective cameras.
			ortograhicSizeFactor = cachedCamera.orthographicSize/originalOrtograhicSize;
		}
		FixFov();
	}

	private void FixFov()
	{
		float resolutionAspectRatio = (float)Screen.width/Screen.height;

		// This is an exact float comparison. When the aspects match, nothing moves, not even the
		// orthographic scaling.
		if(resolutionAspectRatio != latestAspectRatio)
		{
			Rect rectCuadGuide = GetRect(latestAspectRatio);
			Rect rectCuadMovil = GetRect(resolutionAspectRatio);

			// Both widths are aspect × dimensions.y, so this is the screen aspect over the design
			// aspect. For example, a 16:9 design on a 4:3 screen gives 0.75, which pulls x
			// positions 25% toward the centre.
			float scaleFactorSideis = rectCuadMovil.width/rectCuadGuide.width;

			if(elementsToControl.Length > 0)
			{
				foreach(Transform t1 in elementsToControl)
				{
					foreach(Transform t2 in t1)
					{
						t2.localPosition = new Vector3(t2.localPosition.x*scaleFactorSideis*ortograhicSizeFactor,t2.localPosition.y*ortograhicSizeFactor,t2.localPosition.z);
					}
				}
			}

			else
			{
				foreach(Transform t in transform)
				{
					t.localPosition = new Vector3(t.localPosition.x*scaleFactorSideis*ortograhicSizeFactor,t.localPosition.y*ortograhicSizeFactor,t.localPosition.z);
				}
			}
			// Storing the new aspect means a repeat call at the same aspect leaves the positions
			// alone.
			latestAspectRatio = resolutionAspectRatio;
		}
	}

	private Rect GetRect(float _aspectRatio)
	{
		float width = _aspectRatio*dimensions.y;
		// The box is centred on this object and is dimensions.y high.
		return new Rect(transform.position.x-width/2,transform.position.y-dimensions.y/2,width,dimensions.y);
	}
	
	
	void OnDrawGizmos () 
	{
		Gizmos.color = Color.red;
		Gizmos.DrawWireCube(transform.position+new Vector3(0,0,dimensions.z/2), dimensions);
	}
}
