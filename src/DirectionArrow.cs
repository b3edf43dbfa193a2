using UnityEngine;

/// <summary>
/// An arrow on the car that points where the player steers, longer with more throttle.
/// </summary>
public class DirectionArrow : MonoBehaviour
{
	public Transform arrow;
	public float minScale = 0.5f;

	public void ActivateDirectionArrow(bool _activate)
	{
		arrow.gameObject.SetActive(_activate);
	}

	public void SetDirectionArrowParameters(Vector3 _direction, float _magnitude)
	{
		arrow.rotation = Quaternion.LookRotation(_direction);
		arrow.localScale = Vector3.one * Mathf.Lerp(minScale, 1f, _magnitude);
	}
}
