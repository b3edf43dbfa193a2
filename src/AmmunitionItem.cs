/*
 * Ammunition pickup that marks its spawn zone as holding ammunition and tops up a driver's ammo by
 * a fixed fraction on contact.
 */
using UnityEngine;

public class AmmunitionItem : PickableItem
{
	public float	ammunitionRecover = 0.25f;
	
	protected override void Awake()
	{
		base.Awake();
		type = ItemType.Ammunition;
	}
	
	public override void setCurrentSpawnZone(ArenaMode.ItemSpawnZone _spawnZone)
	{
		base.setCurrentSpawnZone(_spawnZone);
		
		_spawnZone.itemType = ItemType.Ammunition;
	}
	
	protected override bool ApplyItemBenefits(DriverVehicle _player)
	{
		// Returning false at full ammo leaves the item in the arena for someone else.
		if (_player.GetAmmoPercentage() < 1.0f)
		{
			_player.AddAmmoPercentage(ammunitionRecover);
			return true;
		}
	
		return false;
	}
}
