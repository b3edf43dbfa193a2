/*
 * Draws one jagged lightning segment between startPos and endPos on a sibling CustomLineRenderer,
 * picking new random inner points every frame while the ray is cast. Lightning sets the two ends
 * and then calls SetRayCast, which also shows or hides the whole object. The renderer is cached in
 * Start, so SetRayCast depends on Start having run.
 */
using UnityEngine;

public class LightningRay : MonoBehaviour 
{
	private const int LINE_RENDERER_POINTS = 10;
									
	private CustomLineRenderer cachedLineRenderer;
	public bool rayCasted;
	public Vector3 startPos = Vector3.zero;
	public Vector3 endPos = Vector3.zero;
	
	void Start () 
	{
		cachedLineRenderer = base.gameObject.GetComponent<CustomLineRenderer>();
		cachedLineRenderer.SetVertexCount(LINE_RENDERER_POINTS);
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (rayCasted)
		{
			Vector3 distance = endPos - startPos;
			// Points are spaced so that the last one lands on endPos; an 18-unit ray puts them 2
			// units apart.
			float distanceBetweenPoints = distance.magnitude / (LINE_RENDERER_POINTS - 1);
			distance.Normalize();
		
			for (int i = 0; i < LINE_RENDERER_POINTS; i ++)
			{
				Vector2 direction = Vector2.zero;
				// Only the inner points are jittered and widened, so the ends stay on startPos and
				// endPos; each offset lies in the horizontal XZ plane and is at most 1 unit.
				if (i > 0 && i < (LINE_RENDERER_POINTS - 1))
				{
					direction = Random.insideUnitCircle;
					cachedLineRenderer.SetWidth(i, 1);
				}
				cachedLineRenderer.SetPosition(i, startPos + distance * i * distanceBetweenPoints + new Vector3(direction.x, 0, direction.y));
			}
		}
	}
	
	public void SetStartPosition(Vector3 _position)
	{
		startPos = _position;
	}
	
	public void SetEndPosition(Vector3 _position)
	{
		endPos = _position;
	}
	
	public void SetRayCast(bool _enable)
	{
		// All points are reset to the origin and the width to 0.1, so an enabled ray shows no
		// stale shape before its next Update.
		for (int i = 0; i < LINE_RENDERER_POINTS; i ++)
		{
			cachedLineRenderer.SetPosition(i, Vector3.zero);
		}
		cachedLineRenderer.SetStartEndWidth(0.1f, 0.1f);
		rayCasted = _enable;
		base.gameObject.active = _enable;
	}
}
