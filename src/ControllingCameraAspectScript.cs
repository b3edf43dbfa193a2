/*
 * Letterboxes or pillarboxes the attached camera once at start so its viewport keeps a 16:9 shape,
 * centred in the window.
 */
using UnityEngine;

public class ControllingCameraAspectScript : MonoBehaviour
{
	void Start()
	{
		float targetaspect = 16.0f / 9.0f;
		float windowaspect = (float)Screen.width / Screen.height;
		float scaleheight = windowaspect / targetaspect;
		Camera camera = GetComponent<Camera>();
		// Narrower window, e.g. 4:3: scaleheight 0.75, so height 0.75 and y offset 0.125.
		if (scaleheight < 1.0f)  {
			var rect = camera.rect;
			rect.width = 1.0f;
			rect.height = scaleheight;
			rect.x = 0;
			rect.y = (1.0f - scaleheight) / 2.0f;
			
			camera.rect = rect;
		}else // add pillarbox
		{
			var scalewidth = 1.0f / scaleheight;
			
			var rect = camera.rect;
			rect.width = scalewidth;
			rect.height = 1.0f;
			rect.x = (1.0f - scalewidth) / 2.0f;
			rect.y = 0;
			
			camera.rect = rect;
		}
	}
}
