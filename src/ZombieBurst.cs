/*
 * Holds the settings for each wave of zombies and the number of each zombie type still pending,
 * with counts indexed in parallel with the zombies list. Lookups by name find the first zombie
 * with that name, then read pendingTroops or scan the caps of every burst at that index.
 */
using UnityEngine;
using System.Collections.Generic;

public class ZombieBurst : MonoBehaviour
{	
	[System.Serializable]
	public class Burst
	{
		public int[] zombieTroops;
		public int[] maxZombieTroops;
		public int minBarrels;
		public bool refillMinBarrels;
		public bool allowItems;
		public int killedZombiesForItem;
		public float chanceForItem;
		public bool refillAmmunition;
		public bool isEndlessWave;
		public float dificultyModifier = 1.0f;


		public bool HasZombiesOfType (int i)
		{
			return zombieTroops[i] > 0;
		}
	};

	
	public List<Zombie> zombies;
	public Burst[] bursts;
	public int[] pendingTroops;

	/// <summary>
	/// Returns the total number of zombies remaining to be killed in the arena
	/// </summary>
	public int RemainingZombies()
	{
		int ret = 0;
		for(int i = 0; i < pendingTroops.Length; i++)
		{
			ret += pendingTroops[i];
		}
		
		return ret;
	}
	
	public int GetPendingZombiesOfType(string zombieName)
	{
		// An unknown name gives 0 rather than an error.
		int zombiIndex = -1;
		for(int i = 0; i < zombies.Count; i++)
		{
			if(zombies[i].name == zombieName)
			{
				zombiIndex = i;
				break;
			}
		}
		
		if(zombiIndex != -1)
			return pendingTroops[zombiIndex];
		
		return 0;
	}
	
	
	public int GetMaxZombies(string zombieName)
	{
		int ret = 0;
		int zombiIndex = -1;
		for(int i = 0; i < zombies.Count; i++)
		{
			if(zombies[i].name == zombieName)
			{
				zombiIndex = i;
				break;
			}
		}
		
		if(zombiIndex > -1)
		{
			// Keeps the largest cap across all bursts; for example, caps of 3, 5 and 2 give 5, and
			// a name that is not found gives 0.
			for(int i = 0; i < bursts.Length; i++)
			{
				int max = bursts[i].maxZombieTroops[zombiIndex];
				if(max > ret)
					ret = max;
			}				
		}
		
		return ret;
	}
}
