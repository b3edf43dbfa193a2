using UnityEngine;

public class BasicCamera : MonoBehaviour {

	public float transSensivility = 0.001f;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		Vector3 acumPos = Vector3.zero;
		if(InputHandler.TouchCount > 0){
			// Dragging moves the camera against the finger, scaled from pixels to world units.
			acumPos = InputHandler.Touches[0].deltaPosition * - transSensivility;
		}
		transform.Translate(new Vector3(acumPos.x,acumPos.y,InputHandler.GetZoom()));
	}
}
