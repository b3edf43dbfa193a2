/*
 * Drives an on-screen joystick: touches move a knob sprite within a circle around the control, and
 * the knob's local offset, scaled and flattened to the XY plane, is the direction. Listeners get
 * onInputMove on each touch and touch move, and every frame while the direction is non-zero. They
 * get onInputRelease when the knob snaps back to its rest position.
 */
using UnityEngine;

using ex2D;

public class JoystickControl : UIControl  {
	
	public exSprite	joystickButtonSprite;
	public Camera	hudCamera;

	public float movementSphereRadius = 1.0f;

	private Vector3 defaultDirection;
	private Vector3 direction;
	public Vector3 Direction
	{
		get { return direction; }
	}
	
	private float scaleDir = 1.0f;
	public void Scale(float _factor)
	{
		this.transform.localScale *= _factor;
		movementSphereRadius *= _factor;
		// scaleDir is replaced, not multiplied, so only the last factor scales reported
		// directions, while the transform and radius compound across calls.
		scaleDir = _factor;
		return;
	}
	
	public delegate void JoystickHandler(Vector3 _direction);
	
	public event JoystickHandler onInputMove, onInputRelease;
	
	public void Awake() {
		// The rest offset is taken with the scale in effect at Awake; if it is non-zero, Update
		// keeps reporting it after release.
		defaultDirection = scaleDir * joystickButtonSprite.transform.localPosition;
		defaultDirection.z = 0f;
		direction = defaultDirection;
	}
	
	public void Update() {
		if (direction != Vector3.zero) {
			if (onInputMove != null) {
				onInputMove(direction);
			}
		}
	}
	
	public override void OnTouchMoved(DeviceInput _touchInfo, Vector3 _newPosition)
	{
		Vector3 touch = Vector3.zero;
		if(InputManager.GetCollisionPoint(_touchInfo, this, ref touch)) {
			Vector3 position = touch;
			// Clamps the offset from the control's centre to the radius; for example an offset of
			// (3,4) with radius 1 becomes (0.6,0.8).
			position = Vector3.ClampMagnitude(position - this.transform.position, movementSphereRadius);
			
			// The knob keeps its own z, so only its XY position follows the finger.
			joystickButtonSprite.transform.position = new Vector3( 
				this.transform.position.x + position.x,
				this.transform.position.y + position.y,
				joystickButtonSprite.transform.position.z
			);

			direction = scaleDir * joystickButtonSprite.transform.localPosition;
			direction.z = 0f;
			
			if (onInputMove != null) {
				onInputMove(direction);
			}
		}
	}
		
	public override void OnTouchDown(DeviceInput _touchInfo, GameObject _sender) {
		Vector3 touch = Vector3.zero;
			
		if(InputManager.GetCollisionPoint(_touchInfo, this, ref touch)) {
			Vector3 position = touch;
			position = Vector3.ClampMagnitude(position - this.transform.position, movementSphereRadius);
			
			joystickButtonSprite.transform.position = new Vector3(
				this.transform.position.x + position.x,
				this.transform.position.y + position.y,
				joystickButtonSprite.transform.position.z
			);

			direction = scaleDir * joystickButtonSprite.transform.localPosition;
			direction.z = 0f;
			
			if (onInputMove != null) {
				onInputMove(direction);
			}
		}
	}
	
	public override void OnTouchUp(DeviceInput _touchInfo, GameObject _sender) {

			// Release returns the knob to the rest offset from Awake before reporting.
			joystickButtonSprite.transform.localPosition = defaultDirection;

			direction = scaleDir * joystickButtonSprite.transform.localPosition;
			direction.z = 0f;
			
			if (onInputRelease != null) {
				onInputRelease(direction);
			}
	}
	
	public override void OnTouchCancelled(DeviceInput _touchInfo) {
				joystickButtonSprite.transform.localPosition = defaultDirection;

			direction = scaleDir * joystickButtonSprite.transform.localPosition;
			direction.z = 0f;
			
			if (onInputRelease != null) {
				onInputRelease(direction);
			}
	}
	
	
	#region UnityMethods
	public void OnDrawGizmosSelected() {
		Gizmos.DrawWireSphere(transform.position, movementSphereRadius);
	}
	#endregion
}
