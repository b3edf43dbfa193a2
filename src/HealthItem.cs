/*
 * Health pickup that marks its spawn zone as holding health and restores a fraction of driver
 * health, staying in place when health is already full.
 */
using UnityEngine;

public class HealthItem : PickableItem
{
	public float	healthRecover = 0.25f;
	
	protected override void Awake()
	{
		base.Awake();
		type = ItemType.Health;
	}
	
	public override void setCurrentSpawnZone(ArenaMode.ItemSpawnZone _spawnZone)
	{
		base.setCurrentSpawnZone(_spawnZone);
		
		_spawnZone.itemType = ItemType.Health;
	}
	
	protected override bool ApplyItemBenefits(DriverVehicle _player)
	{
		if(_player.GetHealthPercentage() < 1.0f)
		{
			_player.AddHealthPercentage(healthRecover);
			return true;
		}		
		
		return false;
	}
}
