using UnityEngine;
using System;

/// <summary>
/// Upgrade and vehicle prices. Attribute levels start at 1 and item levels at 0; each table entry
/// is the price of raising the level by one, so there is no entry at the top level.
/// </summary>
public class CostManager : MonoBehaviour
{
	[Serializable]
	public class LevelCost
	{
		public int coinsCost;
		public int creditsCost;

		public LevelCost(int _coins, int _credits)
		{
			coinsCost = _coins;
			creditsCost = _credits;
		}
	}

	/// <summary>
	/// Indexed by attribute level - 1.
	/// </summary>
	public LevelCost[] attrLevelCosts = new LevelCost[]
	{
		new LevelCost(500, 5),
		new LevelCost(1000, 10),
		new LevelCost(2000, 20),
		new LevelCost(4000, 40),
	};

	/// <summary>
	/// Indexed by item level.
	/// </summary>
	public LevelCost[] itemLevelCosts = new LevelCost[]
	{
		new LevelCost(250, 3),
		new LevelCost(500, 5),
		new LevelCost(1000, 10),
		new LevelCost(2000, 20),
		new LevelCost(4000, 40),
	};

	/// <summary>
	/// Indexed by VehicleId. The Tank is unlocked by videos, so it costs no credits and more coins
	/// than any balance.
	/// </summary>
	public LevelCost[] vehicleCosts = new LevelCost[]
	{
		new LevelCost(0, 0),
		new LevelCost(5000, 50),
		new LevelCost(10000, 100),
		new LevelCost(20000, 200),
		new LevelCost(int.MaxValue, 0),
	};

	public LevelCost GetItemAttrLevelCost(Data.Id _stat, Data.VehicleId _vehicle, int _level)
	{
		if (!Data.IsAttr(_stat) || _level < 1 || _level > attrLevelCosts.Length)
		{
			return null;
		}
		return attrLevelCosts[_level - 1];
	}

	public LevelCost GetItemNoAttrLevelCost(Data.Id _item, int _level)
	{
		if (_item < Data.Id.FrontalSteelWall || _item > Data.Id.FlameThrower || _level < 0 || _level >= itemLevelCosts.Length)
		{
			return null;
		}
		return itemLevelCosts[_level];
	}

	public LevelCost GetVehicleCost(Data.VehicleId _vehicle)
	{
		return vehicleCosts[(int)_vehicle];
	}
}
