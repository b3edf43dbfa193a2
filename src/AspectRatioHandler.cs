/*
 * On screens wider than 960 pixels, enlarges this camera's view: orthographic size by 1.12,
 * perspective field of view by 1.1.
 */
using UnityEngine;

public class AspectRatioHandler : MonoBehaviour
{
	void Awake()
	{
		if (Screen.width > 960 && GetComponent<Camera>().orthographic)
		{
			GetComponent<Camera>().orthographicSize *= 1.12f;
		}
		if (Screen.width > 960 && GetComponent<Camera>().orthographic == false)
		{
			GetComponent<Camera>().fieldOfView *= 1.1f;
		}
	}
}
