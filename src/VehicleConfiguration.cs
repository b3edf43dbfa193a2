/*
 * Serializable per-vehicle setup: a name, which equipment kinds are allowed, upgrade levels
 * starting at 1, and the equipped item for each slot, initially None.
 */
using UnityEngine;



[System.Serializable]
public class VehicleConfiguration {

	public enum ItemSlot { Frontal, Lateral, Weapon, FrontalWeapon }

	public string vehicleName;
	public bool allowFrontalEquipment;
	public bool allowLateralEquipment;
	public bool allowWeaponEquipment;

	public int lifeLevel = 1;
	public int ammunitionLevel = 1;
	public int handlingLevel = 1;
	
	public Data.Id currentFrontal = Data.Id.None;
	public Data.Id currentLateral = Data.Id.None;
	public Data.Id currentWeapon = Data.Id.None;
	
}
