using UnityEngine;
using System;

/// <summary>
/// Static game data: item, vehicle and level ids and the item table. Item ids index the arrays in
/// GameState and the mission tags, so their numbering is fixed.
/// </summary>
public static class Data
{
	public enum Id
	{
		HealthAttribute = 0,
		AmmunitionAttribute,
		HandlingAttribute,
		FrontalSteelWall = 3,
		FrontalSpikes,
		FrontalBlades,
		FrontalMachineGun,
		LateralSteelWall = 7,
		LateralSpikes,
		LateralBlades,
		LateralElectricPulse,
		LateralLightning,
		MachineGun = 12,
		Railgun,
		Gatling,
		Shotgun,
		RocketLauncher,
		GrenadeLauncher,
		FlameThrower = 18,
		None = 19,
		VW_Location,
		Body1,
		Wheel1,
		Spikes,
		SmallShield,
		BackSpike,
		EMP,
		Mine,
		MineLauncher,
		NitroFuel
	}

	/// <summary>
	/// Rayo1, Boranov, Rayo3, Sander and Mastodon are the stat-table names of the same five vehicles.
	/// </summary>
	public enum VehicleId
	{
		Pontiac = 0,
		Van,
		Jeep,
		Funerary,
		Tank,
		None,
		Count,
		Rayo1 = Pontiac,
		Boranov = Van,
		Rayo3 = Jeep,
		Sander = Funerary,
		Mastodon = Tank
	}

	public enum LevelId
	{
		Arena = 0,
		Desert,
		IceVolcano,
		None
	}

	public class CutScene
	{
		public static bool alreadyQuiting = false;
	}

	public class ItemInfo
	{
		public string resourceName;
		public string nameKey;
		public bool isAttr;
		public int coinsForUnlock;
		public int creditsForUnlock;
		/// <summary>
		/// Place in the order gear parts unlock items; 0 keeps the item out of that order.
		/// </summary>
		public int unlockOrder;

		public ItemInfo(string _resourceName, string _nameKey, bool _isAttr, int _coins, int _credits, int _unlockOrder)
		{
			resourceName = _resourceName;
			nameKey = _nameKey;
			isAttr = _isAttr;
			coinsForUnlock = _coins;
			creditsForUnlock = _credits;
			unlockOrder = _unlockOrder;
		}
	}

	/// <summary>
	/// One row per Id, in Id order. The garage never sells the rows from Spikes on, so their coin
	/// price is above any balance.
	/// </summary>
	public static ItemInfo[] itemTable = new ItemInfo[]
	{
		new ItemInfo("HealthAttribute", "ITEM_NAME_HEALTH", true, 0, 0, 0),
		new ItemInfo("AmmunitionAttribute", "ITEM_NAME_AMMUNITION", true, 0, 0, 0),
		new ItemInfo("HandlingAttribute", "ITEM_NAME_HANDLING", true, 0, 0, 0),
		new ItemInfo("FrontalSteelWall", "ITEM_NAME_FRONTAL_WALL", false, 500, 5, 1),
		new ItemInfo("FrontalSpikes", "ITEM_NAME_FRONTAL_SPIKES", false, 1000, 10, 4),
		new ItemInfo("FrontalBlades", "ITEM_NAME_FRONTAL_BLADES", false, 1500, 15, 7),
		new ItemInfo("FrontalMachineGun", "ITEM_NAME_FRONTAL_GUN", false, 2500, 25, 10),
		new ItemInfo("LateralSteelWall", "ITEM_NAME_LATERAL_WALL", false, 500, 5, 2),
		new ItemInfo("LateralSpikes", "ITEM_NAME_LATERAL_SPIKES", false, 1000, 10, 5),
		new ItemInfo("LateralBlades", "ITEM_NAME_LATERAL_BLADES", false, 1500, 15, 8),
		new ItemInfo("LateralElectricPulse", "ITEM_NAME_LATERAL_PULSE", false, 2500, 25, 11),
		new ItemInfo("LateralLightning", "ITEM_NAME_LATERAL_LIGHTNING", false, 3500, 35, 13),
		new ItemInfo("MachineGun", "ITEM_NAME_MACHINEGUN", false, 0, 0, 0),
		new ItemInfo("Railgun", "ITEM_NAME_RAILGUN", false, 5000, 50, 14),
		new ItemInfo("Gatling", "ITEM_NAME_GATLING", false, 3000, 30, 9),
		new ItemInfo("Shotgun", "ITEM_NAME_SHOTGUN", false, 1000, 10, 3),
		new ItemInfo("RocketLauncher", "ITEM_NAME_ROCKETLAUNCHER", false, 4000, 40, 12),
		new ItemInfo("GrenadeLauncher", "ITEM_NAME_GRENADELAUNCHER", false, 2000, 20, 6),
		new ItemInfo("FlameThrower", "ITEM_NAME_FLAMETHROWER", false, 6000, 60, 15),
		new ItemInfo("None", "", false, 0, 0, 0),
		new ItemInfo("VW_Location", "", false, 0, 0, 0),
		new ItemInfo("Body1", "", false, 0, 0, 0),
		new ItemInfo("Wheel1", "", false, 0, 0, 0),
		new ItemInfo("Spikes", "", false, int.MaxValue, 0, 0),
		new ItemInfo("SmallShield", "", false, int.MaxValue, 0, 0),
		new ItemInfo("BackSpike", "", false, int.MaxValue, 0, 0),
		new ItemInfo("EMP", "", false, int.MaxValue, 0, 0),
		new ItemInfo("Mine", "", false, int.MaxValue, 0, 0),
		new ItemInfo("MineLauncher", "", false, int.MaxValue, 0, 0),
		new ItemInfo("NitroFuel", "", false, int.MaxValue, 0, 0),
	};

	public static bool IsAttr(Id _id)
	{
		return itemTable[(int)_id].isAttr;
	}

	public static string GetItemResourceName(Id _id)
	{
		return itemTable[(int)_id].resourceName;
	}

	public static string GetItemNameKey(Id _id)
	{
		return itemTable[(int)_id].nameKey;
	}

	public static string GetVehicleDescriptionKey(VehicleId _vehicle)
	{
		return "VEHICLE_DESCRIPTION_" + _vehicle.ToString().ToUpper();
	}

	/// <summary>
	/// An unknown name gives None.
	/// </summary>
	public static Id GetItemId(string _resourceName)
	{
		for (int i = 0; i < itemTable.Length; i++)
		{
			if (itemTable[i].resourceName == _resourceName)
			{
				return (Id)i;
			}
		}
		return Id.None;
	}
}
