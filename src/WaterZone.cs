using UnityEngine;

public class WaterZone : MonoBehaviour {
    
	void OnTriggerEnter(Collider other) 
	{
		// Only colliders carrying a DriverVehicle on the same object are flagged; child colliders
		// without one are ignored.
		DriverVehicle temp = other.GetComponent<DriverVehicle>();
		if(temp != null)
		{
			temp.setOnWater(true);
		}
	}

	void OnTriggerExit(Collider other) 
	{
		// Exit clears the flag unconditionally, so overlapping water zones would clear it when
		// leaving either one.
		DriverVehicle temp = other.GetComponent<DriverVehicle>();
		if(temp != null)
		{
			temp.setOnWater(false);
		}
	}
}
