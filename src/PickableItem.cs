/*
 * Base for arena pickups. Awake caches the collider and registers the particle prefabs with the
 * scene's particle controller, and SpawnAt activates the item with spawn effects. A driver
 * entering the trigger is reported to the mission, then the subclass applies its benefit. Only
 * when the subclass reports the item used does the base play pickup effects, deactivate the item
 * and free its spawn zone by setting the zone type back to None.
 */
using System;
using UnityEngine;

public abstract class PickableItem : MonoBehaviour
{
	public enum ItemType
	{
		Health = 0,
		Ammunition = 1,
		Gear = 2,
		Coins = 3,
		None = 4
	}
	
	public AudioClip pickUpSound;
	public AudioClip spawnSound;

	public ParticleSystem pickupPrefab;
	public ParticleSystem spawnPrefab;
	
	protected Collider cachedCollider;
	protected ArenaMode.ItemSpawnZone spawnZone = null;
	
	public ItemType type = ItemType.None;
	protected ParticleControllerShuriken particleController;
	
	protected PickableItem()
	{
		
	}
	
	/// <summary>
	/// The cast is by numeric value, so it relies on each ItemType value matching a Data.Id value;
	/// for example, Health is 0 and maps to Data.Id 0.
	/// </summary>
	public static Data.Id PickableItem2ID(ItemType _pickable)
	{
		return (Data.Id)_pickable;
	}
	
	// Use this for initialization
	protected virtual void Awake()
	{
		cachedCollider = GetComponent<Collider>();
		
		particleController = FindObjectOfType(typeof(ParticleControllerShuriken)) as ParticleControllerShuriken;
		if(particleController != null)
		{
			if (pickupPrefab != null)
				particleController.Register(pickupPrefab);
		
			if (spawnPrefab != null)
				particleController.Register(spawnPrefab);
		}
	}
	
	// Called when the object collides triggers a collision
	void OnTriggerEnter(Collider other)
	{
		DriverVehicle driver = other.GetComponent<DriverVehicle>();
	
		// Only the driver can pick up items!
		if (driver != null)
		{
			if(Blackboard.Instance.Mission != null)
				Blackboard.Instance.Mission.ThreatItemGet(type);
			
			// The mission is told before the benefit check, so it hears of every touch, even when
			// the item is not consumed.
			bool used = ApplyItemBenefits(driver);
		
			if (used)
			{
				// Only a pickup effect named ItemPickupPart is logged to analytics, as a one-unit
				// hardcoin source.
				if (pickupPrefab != null && pickupPrefab.name.CompareTo("ItemPickupPart") == 0)
				{
					float amount = 1.0f;
					AnalyticsManager.LlamoResource(GameAnalyticsSDK.GAResourceFlowType.Source,
					                               "hardcoin",
					                               amount,
					                               "Untyped",
					                               pickupPrefab.name);
				}

				if (particleController != null && pickupPrefab != null) 
					particleController.PlayParticlesAt(pickupPrefab, transform.position);
				
				if (pickUpSound != null)
					SoundManager.Instance.Play2DSound(pickUpSound);
				
				gameObject.SetActiveRecursively(false);
			
				if (spawnZone != null)
				{
					// Set the spawn zone as available
					spawnZone.itemType = ItemType.None;
					spawnZone = null;
				}
			}
		}
	}
	
	protected abstract bool ApplyItemBenefits(DriverVehicle _player);
	
	public virtual void setCurrentSpawnZone(ArenaMode.ItemSpawnZone _spawnZone)
	{
		spawnZone = _spawnZone;
	}
	
	public void SpawnAt(Vector3 position)
	{
		// The item sits one unit above the given point, while the spawn particles play at the
		// point itself.
		transform.position = position + new Vector3(0, 1, 0);
		transform.rotation = Quaternion.identity;
		
		gameObject.SetActiveRecursively(true);
		
		if (particleController != null && spawnPrefab != null) 
			particleController.PlayParticlesAt(spawnPrefab, position);
		
		if (spawnSound != null)
			SoundManager.Instance.Play2DSound(spawnSound);
	}
}
