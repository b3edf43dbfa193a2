/*
 * Gear pickup that gets the part id chosen by the blackboard and queues it for unlocking in the
 * arena mode found at start; it is always consumed, even with no part.
 */
using UnityEngine;

public class GearItem : PickableItem
{
	ArenaMode gameMode;
	protected override void Awake()
	{
		base.Awake();
		type = ItemType.Gear;
	}

	void Start()
	{
		gameMode = FindObjectOfType(typeof(ArenaMode)) as ArenaMode;
	}

	protected override bool ApplyItemBenefits(DriverVehicle _player)
	{
		Data.Id unlockedPart = Blackboard.Instance.PickedItemPart();
	
		if(unlockedPart != Data.Id.None)
		{
			if(gameMode != null)
			{
				gameMode.AddToUnlockItemList(unlockedPart);
			}
		}
		
		return true;
	}
}
