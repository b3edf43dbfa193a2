using UnityEngine;
using System.Linq;

/**
 * Represents a specialized camera that can orbit around a
 * target in a 3D scene using drag to rotate, and distance
 * for zooming.
 */
public class OrbitalCamera : MonoBehaviour
{
	#region Attributes
	public Transform	target;
	private float		x				= 0.0f;
    private float		y				= 0.0f;
	public float		distance		= 10.0f;
	public float		yMinLimit		=  1.0f;
	public float		yMaxLimit		= 35.0f;
	public float		distanceMin		=  8.0f;
	public float		distanceMax		= 16.0f;
	private	float		clampedSpeed	= 9999.0f;
	private Vector2		speed			= Vector2.zero;
	private float		touchDistance;
	#endregion
	
	#region Properties
	public bool IgnoreInput
	{
		get;
		set;
	}
	#endregion
	
	#region Methods
	// <summary>
	// On start, places the camera at its distance from the target and looks at it.
	// </summary>
	void Start()
    {
		Vector3 angles	= transform.eulerAngles;
		x				= angles.y;
	    y				= angles.x;
		
		distance		= Mathf.Clamp((distance + touchDistance * 0.0001f), distanceMin, distanceMax);
	    
	  	// Start uses the inspector rotation; from then on LateUpdate rebuilds the pose from x and
	  	// y each frame.
	  	Vector3	pos = new Vector3(0, 0, -distance);
			
		transform.position 		= transform.rotation * pos + target.position;
		transform.LookAt		(target);
    }

    // <summary>
    // Updates the speed of the dragging and applies to the rotation the new speed.
    // </summary>
    void LateUpdate()
    {
        if (target && !IgnoreInput)
        {
			if (InputHandler.TouchCount > 0 && !IsTouchingUIControl() && InputHandler.Touches[0].phase == DeviceInput.Phase.Moved)
        	{
        		// A drag adds to speed instead of setting it, so fast swipes build momentum.
        		speed.x += InputHandler.Touches[0].deltaPosition.x * 20 * Time.deltaTime;
        		speed.y += InputHandler.Touches[0].deltaPosition.y * 20 * Time.deltaTime;
        	}
        	else
        	{
        		// With no drag, speed decays toward zero about 3x per second, giving an eased
        		// stop.
        		speed.x += (0 - speed.x) * 3 * Time.deltaTime;
        		speed.y += (0 - speed.y) * 3 * Time.deltaTime;
        	}
			
			x += Mathf.Clamp(speed.x, -clampedSpeed, clampedSpeed) * Time.deltaTime;
			// Pitch is subtracted so dragging up lowers the camera angle; yMinLimit 1 stops it
			// going below the target.
			y -= Mathf.Clamp(speed.y, -clampedSpeed, clampedSpeed) * Time.deltaTime;
			
			y = ClampAngle(y, yMinLimit, yMaxLimit);
	       
			Quaternion rotation			= Quaternion.Euler(y, x, 0);
	        Vector3 position			= new Vector3(0, 0, -distance);
	        position					= rotation * position;
			position						= position + target.position;
			
	        this.transform.position		= position;
			this.transform.LookAt		(target);
        }
    }
	
	public bool IsTouchingUIControl()
	{
		foreach (InputManager.TouchInfo touch in InputManager.touchInfo)
		{
			if(touch.uicontrol != null)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Wraps one turn only, then clamps; a value beyond 720 is left to the clamp.
	/// </summary>
	public static float ClampAngle(float angle, float min, float max)
    {
        if (angle < -360)
	        angle += 360;
        
		if (angle > 360)
	        angle -= 360;
       
		return Mathf.Clamp(angle, min, max);
    }
	#endregion
}
