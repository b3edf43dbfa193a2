using UnityEngine;

/// <summary>
/// The game camera: it follows the player's car at the offset it starts with, and shakes.
/// </summary>
public class ArenaCamera : MonoBehaviour
{
	private Transform target;
	private Vector3 offset;
	private float shakeTimer;
	private float shakeDuration;
	private float shakeMagnitude;

	void Start()
	{
		GameObject player = GameObject.FindGameObjectWithTag("Player");
		if (player != null)
		{
			target = player.transform;
			offset = transform.position - target.position;
		}
	}

	/// <summary>
	/// Moves the camera by up to _magnitude, fading out over _duration seconds.
	/// </summary>
	public void Shake(float _duration, float _magnitude)
	{
		shakeDuration = _duration;
		shakeTimer = _duration;
		shakeMagnitude = _magnitude;
	}

	void LateUpdate()
	{
		Vector3 position = target != null ? target.position + offset : transform.position;
		if (shakeTimer > 0f)
		{
			shakeTimer -= Time.deltaTime;
			position += Random.insideUnitSphere * shakeMagnitude * Mathf.Max(0f, shakeTimer) / shakeDuration;
		}
		transform.position = position;
	}
}
