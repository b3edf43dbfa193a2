using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArenaTests : GameTest
{
	public ArenaTests()
	{
		Blackboard.Instance.EnableRegularGame();
	}

	[Fact]
	public void J14_ArenaSetsUpAndRunsTheWaves()
	{
		ArenaScene s = ArenaScene.Build(configure: a =>
		{
			// A zombie type no wave uses gets no pool.
			GameObject unused = ArenaScene.MinionPrefab("Zombie Fat");
			a.burst.zombies.Add(unused.GetComponent<Zombie>());
			foreach (ZombieBurst.Burst b in a.burst.bursts)
			{
				b.zombieTroops = new[] { 2, 0 };
				b.maxZombieTroops = new[] { 2, 0 };
			}
		});
		Host.Run(2f);
		Assert.Equal(s.arena.vehicleSpawnPoint.position, s.vehicle.transform.position);
		Assert.Equal(2, s.arena.GetComponentsInChildren<Zombie>(true).Length);
		Assert.Equal(2, s.Zombies().Length);
		Assert.Equal(5, s.arena.GetComponentsInChildren<Explosive>(true).Length);

		s.KillAll();
		Host.Run(1f);
		Assert.Equal(1, s.arena.GetIdxZombieBurst());
		Assert.Empty(s.Zombies());
		Host.Run(7f);
		Assert.Equal(2, s.Zombies().Length);
	}

	[Fact]
	public void J17_ZombiesReachTheCarAndHurtIt()
	{
		ArenaScene s = ArenaScene.Build(zombiesPerWave: 1);
		Mission.GameObjective kills = new Mission.GameObjective(Mission.GameObjective.ObjectiveType.Killing, 2, Data.VehicleId.None, Data.LevelId.None, Zombie.ZombieType.None, PickableItem.ItemType.None, Data.Id.None, true, 2);
		ArenaScene.Mission(kills);
		Host.Run(6f);
		Zombie zombie = s.Zombies().Single();
		Assert.True(Vector3.Distance(zombie.transform.position, s.vehicle.transform.position) < 10f);
		Assert.True(s.vehicle.GetHealthPercentage() < 1f);
		Assert.True(s.hud.healthBar.levelBarTransform.localScale.y < 1f);

		// A zombie already dead is not counted again.
		zombie.DoDamage(1000, zombie.transform.position, true, true);
		zombie.DoDamage(1000, zombie.transform.position, true, true);
		Assert.Equal(0.5f, kills.GetProgressInstant());
	}
}
