using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of every touchable control. InputManager keeps the fingers on the control, the plane a
/// moving finger is projected on and the offset from the first contact, and calls the touch
/// handlers, which do nothing here.
/// </summary>
public class UIControl : MonoBehaviour
{
	public List<int> touchesIds = new List<int>();
	public Plane collisionPlane;
	public Vector3 relativeHitPosition;

	protected bool _controlEnable = true;

	public virtual bool Enable
	{
		get { return _controlEnable; }
		set { _controlEnable = value; }
	}

	/// <summary>
	/// Called when a finger leaves the control: while another finger still holds it, the offset is
	/// taken again from that finger, so the control does not jump.
	/// </summary>
	public void UpdateMovableFinger()
	{
		if (touchesIds.Count > 1)
		{
			relativeHitPosition = transform.position - InputManager.touchInfo[touchesIds[1]].collPoint;
		}
	}

	public virtual void OnTouchDown(DeviceInput _touchInfo, GameObject _sender)
	{
	}

	public virtual void OnTouchMoved(DeviceInput _touchInfo, Vector3 _newPosition)
	{
	}

	public virtual void OnTouchUp(DeviceInput _touchInfo, GameObject _sender)
	{
	}

	public virtual void OnTouchCancelled(DeviceInput _touchInfo)
	{
	}
}
