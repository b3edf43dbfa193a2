/*
 * Component attaching one serializable vehicle configuration to a scene object.
 */
using UnityEngine;

public class VehicleConfigurationPreset : MonoBehaviour {

	public VehicleConfiguration configuration;
}
