using UnityEngine;

/// <summary>
/// Keeps an orthographic camera's width for screens of another aspect than the design one, by
/// changing its size.
/// </summary>
[RequireComponent(typeof(Camera))]
public class FovFixer : MonoBehaviour
{
	public float designAspect = 1.5f;

	private float originalOrtographicSize;

	void Awake()
	{
		Camera cachedCamera = GetComponent<Camera>();
		originalOrtographicSize = cachedCamera.orthographicSize;
		if (cachedCamera.orthographic)
		{
			cachedCamera.orthographicSize = originalOrtographicSize * designAspect / cachedCamera.aspect;
		}
	}

	public float GetOriginalOrtographicSize()
	{
		return originalOrtographicSize;
	}
}
