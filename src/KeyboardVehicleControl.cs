/*
 * Drives the vehicle tagged Player from keyboard axes each frame: positive vertical input
 * accelerates, anything else stops, and horizontal input steers.
 */
using UnityEngine;

public class KeyboardVehicleControl : MonoBehaviour
{
	private Vehicle vehicle;
	
	void Awake()
	{
		vehicle = GameObject.FindGameObjectWithTag("Player").GetComponent<Vehicle>();
	}
	
	// Update is called once per frame
	void Update () 
	{
		// Zero or negative input brakes, so there is no reverse here.
		if(Input.GetAxis("Vertical") > 0)
			vehicle.Accelerate(Input.GetAxis("Vertical"));
		else
			vehicle.Stop();
		
		Vector3 direction = Quaternion.AngleAxis(Input.GetAxis("Horizontal") * 180, Vector3.up) * vehicle.transform.forward;
		vehicle.Steer(Input.GetAxis("Horizontal") * 180, direction, false);
	}
}
