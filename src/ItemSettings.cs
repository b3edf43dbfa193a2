/*
 * Holds the per-item tuning table set in the inspector, where each entry pairs an item id with a
 * minimum and a maximum stat set. Items find their entry through GetItemConfig and blend min and
 * max with the ItemStats operators. Those operators act field by field and always return a new
 * object, leaving both operands unchanged. Start fills each entry's hidden name from its id, so
 * name only matches the id once Start has run.
 */
using UnityEngine;
using System;

public class ItemSettings : MonoBehaviour {
	
	[Serializable]
	public class ItemConfig
	{
		[HideInInspector]
		public string name;
		/// <summary>
		/// Key used by GetItemConfig; entries are matched by this value alone.
		/// </summary>
		public Data.Id itemId;
		/// <summary>
		/// Stat set for the lowest level; max is the other end of the blend.
		/// </summary>
		public ItemStats min;
		public ItemStats max;

		public override string ToString()
		{
			return string.Format("Name: {0}, ItemId: {1}, Min: {2}, Max: {3}", name, itemId, min, max);
		}
	}

	/// <summary>
	/// Plain data of thirteen tuning values; the two int fields, maxHits and
	/// numberOfShotsPerTrigger, are rounded down when scaled.
	/// </summary>
	[Serializable]
	public class ItemStats
	{
		public  float repulseStrength;
		public  float damageReductionMultiplier;
		public  float damageMultiplier;
		public  float duration;
		public  int maxHits;
		public  float cooldown;
		public  float damage;
		public  float radius;
		public  float baseAmmunition;
		public  float fireDamagePerSecond;
		public  float fireDuration;
		public  float shotAngle;
		public  int numberOfShotsPerTrigger;

		public override string ToString()
		{
			return string.Format ("RepulseStrength: {0}, DamageReductionMultiplier: {1}, DamageMultiplier: {2}, Duration: {3}, MaxHits: {4}, Cooldown: {5}, Damage: {6}, Radius: {7}, BaseAmmunition: {8}, FireDamagePerSecond: {9}, FireDuration: {10}, ShotAngle: {11}, NumberOfShotsPerTrigger: {12}", 
			                      repulseStrength, damageReductionMultiplier, damageMultiplier, duration, maxHits, cooldown, damage, radius, baseAmmunition, fireDamagePerSecond, fireDuration, shotAngle, numberOfShotsPerTrigger);
		} 

		/// <summary>
		/// Field-by-field difference; neither operand may be null, since every field of both is
		/// read.
		/// </summary>
		public static ItemStats operator -(ItemStats c1, ItemStats c2)
		{
			return new ItemStats {	
				repulseStrength = c1.repulseStrength - c2.repulseStrength, 
				damageReductionMultiplier = c1.damageReductionMultiplier - c2.damageReductionMultiplier, 
				damageMultiplier = c1.damageMultiplier - c2.damageMultiplier, 
				duration = c1.duration - c2.duration, 
				maxHits = c1.maxHits - c2.maxHits, 
				cooldown = c1.cooldown - c2.cooldown, 
				damage = c1.damage - c2.damage, 
				radius = c1.radius - c2.radius, 
				baseAmmunition = c1.baseAmmunition - c2.baseAmmunition, 
				fireDamagePerSecond = c1.fireDamagePerSecond - c2.fireDamagePerSecond, 
				fireDuration = c1.fireDuration - c2.fireDuration, 
				shotAngle = c1.shotAngle - c2.shotAngle,
				numberOfShotsPerTrigger = c1.numberOfShotsPerTrigger - c2.numberOfShotsPerTrigger
			};
		}

		/// <summary>
		/// Field-by-field sum, which adds the two weighted halves of a min/max blend back together.
		/// </summary>
		public static ItemStats operator +(ItemStats c1, ItemStats c2)
		{
			return new ItemStats {	
				repulseStrength = c1.repulseStrength + c2.repulseStrength, 
				damageReductionMultiplier = c1.damageReductionMultiplier + c2.damageReductionMultiplier, 
				damageMultiplier = c1.damageMultiplier + c2.damageMultiplier, 
				duration = c1.duration + c2.duration, 
				maxHits = c1.maxHits + c2.maxHits, 
				cooldown = c1.cooldown + c2.cooldown, 
				damage = c1.damage + c2.damage, 
				radius = c1.radius + c2.radius, 
				baseAmmunition = c1.baseAmmunition + c2.baseAmmunition, 
				fireDamagePerSecond = c1.fireDamagePerSecond + c2.fireDamagePerSecond, 
				fireDuration = c1.fireDuration + c2.fireDuration, 
				shotAngle = c1.shotAngle + c2.shotAngle,
				numberOfShotsPerTrigger = c1.numberOfShotsPerTrigger + c2.numberOfShotsPerTrigger
			};
		}

		/// <summary>
		/// The float fields keep their fractions, but the two int fields are floored after the
		/// float product: 3 hits * 0.5 gives 1, and a product of -1.5 gives -2.
		/// </summary>
		public static ItemStats operator *(ItemStats c1, float number)
		{
			return new ItemStats {	
				repulseStrength = c1.repulseStrength * number, 
				damageReductionMultiplier = c1.damageReductionMultiplier * number, 
				damageMultiplier = c1.damageMultiplier * number, 
				duration = c1.duration * number, 
				maxHits = (int)System.Math.Floor(c1.maxHits * number), 
				cooldown = c1.cooldown * number, 
				damage = c1.damage * number, 
				radius = c1.radius * number, 
				baseAmmunition = c1.baseAmmunition * number, 
				fireDamagePerSecond = c1.fireDamagePerSecond * number, 
				fireDuration = c1.fireDuration * number, 
				shotAngle = c1.shotAngle * number,
				numberOfShotsPerTrigger = (int)System.Math.Floor(c1.numberOfShotsPerTrigger * number)
			};
		}
	}

	/// <summary>
	/// Filled in the inspector; if it is empty, GetItemConfig returns null for any id.
	/// </summary>
	public ItemConfig[] itemSettings;
 	
	public override string ToString()
	{
		return string.Format ("{0}, ItemSettings: {1}", base.ToString (), itemSettings);
	}

	/// <summary>
	/// Overwrites each hidden name with the id's string form, so any other value put in name does
	/// not survive startup.
	/// </summary>
	void Start() 
	{
		for (int i = 0; i < itemSettings.Length; i ++)
		{
			ItemConfig itemConfiguration = itemSettings[i];
			itemConfiguration.name = itemConfiguration.itemId.ToString();
		}
	}
	
	/// <summary>
	/// Linear search in array order: with duplicate ids the first entry wins, and an id with no
	/// entry yields null, which callers must check before reading min or max.
	/// </summary>
	public ItemConfig GetItemConfig(Data.Id itemId)
	{
		for (int i = 0; i < itemSettings.Length; i ++)
		{
			if (itemSettings[i].itemId == itemId)
			{
				return itemSettings[i];
			}
		}
		
		return null;
	}
}
