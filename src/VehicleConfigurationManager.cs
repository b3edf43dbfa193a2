/*
 * Inspector-assigned array of vehicle configuration presets, with no logic.
 */
using UnityEngine;

public class VehicleConfigurationManager : MonoBehaviour {

	public VehicleConfigurationPreset[] vehicleConfigurationList;

}
