/*
 * Flags a DriverVehicle as on water while its collider is inside this trigger, and clears the flag
 * on exit.
 */
using UnityEngine;

public class WaterZone : MonoBehaviour {
    
	void OnTriggerEnter(Collider other) 
	{
		DriverVehicle driver = other.GetComponent<DriverVehicle>();
		if(driver != null)
		{
			driver.setOnWater(true);
		}
	}

	void OnTriggerExit(Collider other) 
	{
		DriverVehicle driver = other.GetComponent<DriverVehicle>();
		if(driver != null)
		{
			driver.setOnWater(false);
		}
	}
}
