/*
 * xUnit tests that play the arena through ArenaScene and check its behavior end to end. Each test
 * builds the scene, advances simulated time with Host.Run and Host.Step, and drives it by touches
 * through Finger.At, button presses through Scene.Press, and SendMessage calls that deliver
 * collision, trigger and private method calls by hand. They then assert on the scene objects and
 * on the Blackboard singleton, which holds the mission, credits, coins, scores and settings.
 * Blackboard.Instance.EnableRegularGame runs before Build in every test except the tutorial test
 * and the garage path of the game-over test.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ArenaTests : GameTest
{
	/// <summary>
	/// xUnit creates a new instance for each test, so every test in this class starts from the
	/// regular game.
	/// </summary>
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
				// Index 0 is the minion from Build and index 1 the added type, in the order of
				// burst.zombies.
				b.zombieTroops = new[] { 2, 0 };
				b.maxZombieTroops = new[] { 2, 0 };
			}
		});
		Host.Run(2f);
		Assert.Equal(s.arena.vehicleSpawnPoint.position, s.vehicle.transform.position);
		// Two minions in the pool, both active: the pool holds only one wave's worth and nothing
		// of the unused type.
		Assert.Equal(2, s.arena.GetComponentsInChildren<Zombie>(true).Length);
		Assert.Equal(2, s.Zombies().Length);
		Assert.Equal(5, s.arena.GetComponentsInChildren<Explosive>(true).Length);

		// Killing the wave moves the burst index from 0 to 1 within a second; the next two zombies
		// appear only after seven more seconds.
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
		// One zombie per wave and no weapon hits, so after six seconds the only zombie has closed
		// within 10 units of the car and hurt it.
		ArenaScene s = ArenaScene.Build(zombiesPerWave: 1);
		// Killing objective with target 2, so one counted kill gives progress 0.5.
		Mission.GameObjective kills = new Mission.GameObjective(Mission.GameObjective.ObjectiveType.Killing, 2, Data.VehicleId.None, Data.LevelId.None, Zombie.ZombieType.None, PickableItem.ItemType.None, Data.Id.None, true, 2);
		ArenaScene.Mission(kills);
		Host.Run(6f);
		Zombie zombie = s.Zombies().Single();
		Assert.True(Vector3.Distance(zombie.transform.position, s.vehicle.transform.position) < 10f);
		Assert.True(s.vehicle.GetHealthPercentage() < 1f);
		Assert.True(s.hud.healthBar.levelBarTransform.localScale.y < 1f);

		// A zombie already dead is not counted again.
		zombie.DoDamage(1000, zombie.transform.position, true, true);
		// This second lethal hit lands on a zombie already dead, and progress stays at 1 of 2.
		zombie.DoDamage(1000, zombie.transform.position, true, true);
		Assert.Equal(0.5f, kills.GetProgressInstant());
	}

	[Fact]
	public void J17_TheBossFallsOntoTheGroundAndHitsTheCar()
	{
		// configure replaces the only zombie type with the boss, so the first wave's single zombie
		// is the boss.
		ArenaScene s = ArenaScene.Build(zombiesPerWave: 1, configure: a => a.burst.zombies = new List<Zombie> { ArenaScene.BossPrefab().GetComponent<Zombie>() });
		Mission.GameObjective kills = new Mission.GameObjective(Mission.GameObjective.ObjectiveType.Killing, 2, Data.VehicleId.None, Data.LevelId.None, Zombie.ZombieType.None, PickableItem.ItemType.None, Data.Id.None, true, 2);
		ArenaScene.Mission(kills);
		ZombieBoss boss = null;
		// Steps 0.02 seconds at a time until exactly one active ZombieBoss exists; SingleOrDefault
		// throws if there are more.
		while (boss == null)
		{
			Host.Step(0.02f);
			boss = s.Zombies().OfType<ZombieBoss>().SingleOrDefault();
		}

		// Lightning while it falls does not stop the landing.
		Assert.False(boss.CanBeAffectedByLightning());
		boss.Electrify(0, 0.5f);
		Host.Run(4f);
		// Precision 2 compares the height with 0, the top of the ground box, to two decimal
		// places.
		Assert.Equal(0f, boss.transform.position.y, 2);
		Assert.True(boss.transform.Find("Lifebar").gameObject.activeSelf);
		Host.Run(6f);
		Assert.True(s.vehicle.GetHealthPercentage() < 1f);

		// Lightning that kills it when the stun ends: it dies, and is counted once however often
		// it is hit while dying.
		boss.Electrify(100000, 0.1f);
		// 0.2 seconds outlasts the 0.1-second stun, so this DoDamage lands while the boss is
		// dying; progress 0.5 is one kill of the target 2.
		Host.Run(0.2f);
		boss.DoDamage(10, boss.transform.position, true, true, Data.Id.None, true);
		Assert.Equal(0.5f, kills.GetProgressInstant());
		Host.Run(2f);
		Assert.True(boss.isDead());
	}

	[Fact]
	public void J16_LeftJoystickDrivesTheCar()
	{
		// No zombies, so only the joystick acts on the car.
		ArenaScene s = ArenaScene.Build(zombiesPerWave: 0);
		Host.Run(2f);
		JoystickControl stick = s.hud.joystickLeft;
		Vector3 center = stick.transform.position;
		Finger.At(s.hudCamera, center, TouchPhase.Began);
		// The finger moves 1.5 right and 1.5 up, about 2.1 units, inside the stick's radius of 3;
		// the rear wheels get the torque because the car is rear-wheel drive.
		Finger.At(s.hudCamera, center + new Vector3(1.5f, 1.5f, 0), TouchPhase.Moved);
		Assert.True(s.vehicle.Wheel_RL.motorTorque > 0f);
		Assert.NotEqual(0f, s.vehicle.Wheel_FL.steerAngle);
		Assert.Equal(0f, s.vehicle.Wheel_RL.brakeTorque);

		// A hard knock on a car without a sounds bank.
		s.vehicle.SendMessage("OnCollisionEnter", new Collision { gameObject = Scene.Obj("Wall"), impactForceSum = new Vector3(30, 0, 0) });

		// Released, the engine brakes the car.
		Finger.At(s.hudCamera, center + new Vector3(1.5f, 1.5f, 0), TouchPhase.Ended);
		// After release the test expects no motor torque and the front wheels braked by
		// carSpecs.engineBrake.
		Assert.Equal(0f, s.vehicle.Wheel_RL.motorTorque);
		Assert.Equal(s.vehicle.carSpecs.engineBrake, s.vehicle.Wheel_FL.brakeTorque);
	}
}

public class WeaponTests : GameTest
{
	[Theory]
	[InlineData(Data.Id.MachineGun)]
	[InlineData(Data.Id.Shotgun)]
	[InlineData(Data.Id.Gatling)]
	[InlineData(Data.Id.RocketLauncher)]
	[InlineData(Data.Id.Railgun)]
	[InlineData(Data.Id.GrenadeLauncher)]
	[InlineData(Data.Id.FlameThrower)]
	public void J18_EachWeaponFiresAndKillsAZombie(Data.Id weaponId)
	{
		// The weapon is unlocked and selected before Build; the name check below confirms
		// GetComponentInChildren finds the selected one.
		Blackboard.Instance.EnableRegularGame();
		Blackboard.Instance.UnlockItem(weaponId);
		Blackboard.Instance.SetCurrentItem(VehicleConfiguration.ItemSlot.Weapon, weaponId);
		ArenaScene s = ArenaScene.Build(zombiesPerWave: 1);
		Host.Run(2f);
		Zombie zombie = s.Zombies().Single();
		// The zombie is put 8 units ahead and its NavMeshAgent disabled so it stays in the line of
		// fire.
		zombie.transform.position = new Vector3(0, 0, 8);
		zombie.GetComponent<UnityEngine.AI.NavMeshAgent>().enabled = false;
		Weapon weapon = s.vehicle.GetComponentInChildren<Weapon>();
		Assert.Equal(Data.GetItemResourceName(weaponId), weapon.name);
		float ammo = weapon.Ammunition;

		// The right stick aims ahead; the shots meet the zombie as the physics would report.
		Vector3 stick = s.hud.joystickRight.transform.position;
		Finger.At(s.hudCamera, stick, TouchPhase.Began);
		Finger.At(s.hudCamera, stick + new Vector3(0, 3, 0), TouchPhase.Moved);
		Collider body = zombie.GetComponent<Collider>();
		// At most 100 steps of 0.02 seconds, two simulated seconds, stopping as soon as the zombie
		// dies.
		for (int i = 0; i < 100 && !zombie.isDead(); i++)
		{
			Host.Step(0.02f);
			// Every live shot except GatlingShot is told it hit the zombie: grenades through
			// OnCollisionEnter with a Collision, the rest through OnTriggerEnter with the zombie's
			// collider.
			foreach (Shot shot in UnityEngine.Object.FindObjectsOfType<Shot>().Where(x => !(x is GatlingShot)))
				shot.SendMessage(shot is Grenade ? "OnCollisionEnter" : "OnTriggerEnter", shot is Grenade ? (object)new Collision { gameObject = zombie.gameObject } : body);
			if (weapon is Flamethrower)
				weapon.SendMessage("OnTriggerStay", body);
		}
		Assert.True(zombie.isDead());
		Assert.True(weapon.Ammunition < ammo);

		// A collider on the enemy layer without a Damageable, such as a part of a zombie, is passed over.
		GameObject part = Scene.Obj("Zombie Part");
		part.layer = LayerMask.NameToLayer("Enemy");
		Collider partCollider = part.AddComponent<BoxCollider>();
		// DontRequireReceiver keeps SendMessage from reporting an error for weapons without these
		// handlers; the calls only have to pass without throwing.
		weapon.SendMessage("OnTriggerEnter", partCollider, SendMessageOptions.DontRequireReceiver);
		weapon.SendMessage("OnTriggerStay", partCollider, SendMessageOptions.DontRequireReceiver);

		// Out of ammunition the weapon does not fire.
		weapon.Ammunition = 0;
		// After a second with no ammunition no Shot exists and the count stays at 0 rather than
		// going below.
		Host.Run(1f);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<Shot>());
		Assert.Equal(0f, weapon.Ammunition);
	}
}

public class EquipmentTests : GameTest
{
	[Fact]
	public void J19_ItemsHurtAndStunZombiesThenBreak()
	{
		Blackboard.Instance.EnableRegularGame();
		// Spikes in the frontal slot and lightning in the lateral slots are chosen before Build.
		Blackboard.Instance.SetCurrentItem(VehicleConfiguration.ItemSlot.Frontal, Data.Id.FrontalSpikes);
		Blackboard.Instance.SetCurrentItem(VehicleConfiguration.ItemSlot.Lateral, Data.Id.LateralLightning);
		ArenaScene s = ArenaScene.Build(zombiesPerWave: 5);
		Host.Run(2f);
		Zombie[] zombies = s.Zombies();
		Spikes spikes = s.vehicle.GetComponentInChildren<Spikes>();
		// 0.5 is damageReductionMultiplier from ArenaScene.Config, which gives every item the same
		// stats.
		Assert.Equal(0.5f, spikes.damageReductionMultiplier);

		// Zombies touching the front meet the spikes; the third hit breaks them.
		for (int i = 0; i < 3; i++)
		{
			// Three zombies are placed 3 units ahead and each reports hitting the car; Config's
			// maxHits of 3 matches the spikes breaking on the third.
			zombies[i].transform.position = new Vector3(0, 0, 3);
			zombies[i].SendMessage("OnCollisionEnter", new Collision { gameObject = s.vehicle.gameObject });
		}
		Host.Run(0.1f);
		Assert.True(zombies[0].isDead());
		Assert.False(spikes.gameObject.activeSelf);

		// Three hits on the left break the left lightning.
		Lightning left = s.vehicle.transform.Find("LateralSlot Left/LateralLightning").GetComponent<Lightning>();
		for (int i = 0; i < 3; i++)
		{
			// The same zombie is re-enabled before each hit so that one zombie can strike the left
			// side three times.
			zombies[4].gameObject.SetActive(true);
			zombies[4].transform.position = new Vector3(-3, 0, 0);
			zombies[4].SendMessage("OnCollisionEnter", new Collision { gameObject = s.vehicle.gameObject });
			Host.Run(0.1f);
		}
		Assert.False(left.gameObject.activeSelf);

		// A zombie at the right sets off the right lightning, which stuns it and the one beside it.
		zombies[3].transform.position = new Vector3(3, 0, 0);
		// zombies[2] is re-enabled 2 units beside zombies[3], well inside Config's radius of 15.
		zombies[2].gameObject.SetActive(true);
		zombies[2].transform.position = new Vector3(5, 0, 0);
		zombies[3].SendMessage("OnCollisionEnter", new Collision { gameObject = s.vehicle.gameObject });
		Host.Run(0.5f);
		Assert.False(zombies[3].CanBeAffectedByLightning());

		// The stored lightning damage, lethal here, kills it when the stun ends.
		Host.Run(1f);
		// 1.5 seconds have now passed since the hit, past Config's duration of 1, and the stored
		// damage of 1000 exceeds the minion's 100 health.
		Assert.True(zombies[3].isDead());
	}
}

public class PickUpTests : GameTest
{
	[Fact]
	public void J20_PickUpsRestoreHealthAndAmmoAndCountParts()
	{
		Blackboard.Instance.EnableRegularGame();
		Blackboard.Instance.SetCurrentItem(VehicleConfiguration.ItemSlot.Weapon, Data.Id.MachineGun);
		// A GetItem objective with target 2, stored as the mission before Build.
		Mission.GameObjective collect = new Mission.GameObjective(Mission.GameObjective.ObjectiveType.GetItem, 2, Data.VehicleId.None, Data.LevelId.None, Zombie.ZombieType.None, PickableItem.ItemType.None, Data.Id.None, true, 2);
		ArenaScene.Mission(collect);
		ArenaScene s = ArenaScene.Build();
		Host.Run(1f);
		Collider car = s.vehicle.GetComponent<Collider>();

		// At full health the health box stays where it is.
		HealthItem health = s.Item<HealthItem>(Vector3.zero);
		health.SendMessage("OnTriggerEnter", car);
		Assert.True(health.gameObject.activeSelf);

		s.vehicle.GetComponent<DriverDamageable>().DoDamage(120, Vector3.zero, true, true);
		health.SendMessage("OnTriggerEnter", car);
		Assert.False(health.gameObject.activeSelf);
		Assert.Equal(0.75f, s.vehicle.GetHealthPercentage(), 3);

		Weapon gun = s.vehicle.GetComponentInChildren<Weapon>();
		gun.Ammunition = 0;
		s.Item<AmmunitionItem>(Vector3.zero).SendMessage("OnTriggerEnter", car);
		Assert.Equal(0.25f, s.vehicle.GetAmmoPercentage(), 3);

		// A gear box adds one item part on the Blackboard, and the test expects the GetItem
		// objective to be complete by then.
		s.Item<GearItem>(Vector3.zero).SendMessage("OnTriggerEnter", car);
		Assert.Equal(1, Blackboard.Instance.gameState.itemParts);
		Assert.Equal(1f, collect.GetProgressInstant());
	}

	[Fact]
	public void J20_AWaveEndFindsTheOneFreeItemZone()
	{
		Blackboard.Instance.EnableRegularGame();
		// Five item zones are set in configure, before the scene runs.
		ArenaScene s = ArenaScene.Build(configure: a => a.arena.itemsSpawnZones = Enumerable.Range(0, 5).Select(i => new ArenaMode.ItemSpawnZone { spawnZone = Scene.Add<SpawnZone>("Item Zone " + i) }).ToArray());
		Host.Run(1f);
		ArenaMode.ItemSpawnZone[] zones = s.arena.itemsSpawnZones;
		for (int free = 0; free < zones.Length; free++)
		{
			// Every zone is marked as taken by Gear except the one at index free.
			foreach (ArenaMode.ItemSpawnZone zone in zones)
				zone.itemType = PickableItem.ItemType.Gear;
			zones[free].itemType = PickableItem.ItemType.None;
			// Every active health item is disabled before each draw, so items from the previous
			// pass are not left in play.
			foreach (HealthItem health in s.arena.GetComponentsInChildren<HealthItem>())
				health.gameObject.SetActive(false);
			// The same first zone is drawn for each free zone.
			Random.InitState(1);
			// SendMessage reaches CastEndBurstItems by name, whether or not that method is public.
			s.arena.SendMessage("CastEndBurstItems");
			Assert.Equal(PickableItem.ItemType.Health, zones[free].itemType);
		}
	}
}

public class ScoreTests : GameTest
{
	[Fact]
	public void J21_ComboScoresAndTheSeventhWaveMovesToTheDesert()
	{
		Blackboard.Instance.EnableRegularGame();
		Blackboard.Instance.SetCurrentScenario(Data.LevelId.Arena);
		AudioClip cheer = new AudioClip();
		ArenaScene s = ArenaScene.Build(zombiesPerWave: 2, waves: 8, configure: a =>
		{
			// Burst index 5 is the sixth of 8 waves, and the label shows the index plus one, 6.
			a.arena.currentZombieBurst = 5;
			// The host's only encouragement clip is a known clip, so the test can check whether it
			// was played.
			Object.FindObjectOfType<ArenaHost>().encouragedClips = new[] { cheer };
		});
		List<string> loads = new List<string>();
		// Set after Build, so later scene loads are only recorded, not built.
		Host.SceneBuilder = name => loads.Add(name);
		Host.Run(2f);
		exSpriteFont wave = GameObject.Find("labelCurrentWave").GetComponent<exSpriteFont>();
		Assert.Equal("6", wave.text);
		// No combo has ended yet, so the host has not cheered.
		Assert.NotEqual(cheer, GameObject.Find("Host").GetComponent<AudioSource>().clip);

		// Two kills in a row: the second scores double.
		s.KillAll();
		Host.Run(1.5f);
		// At 2 points per minion the first kill counts once and the second, in a combo, twice: 2 +
		// 4 = 6.
		Assert.Equal(2 * 1 + 2 * 2, s.hitTracker.TotalScore);
		Assert.Equal("7", wave.text);
		// Finishing the sixth wave in the Arena scenario loads Desert, and score 6 and burst index
		// 6 are stored for it.
		Assert.Equal(new[] { "Desert" }, loads);
		Assert.Equal(Data.LevelId.Desert, Blackboard.Instance.CurrentScenario);
		Assert.Equal(6, Blackboard.Instance.CurrentSceneData.score);
		Assert.Equal(6, Blackboard.Instance.CurrentSceneData.currentZombieBurst);
	}
}

public class PauseTests : GameTest
{
	[Fact]
	public void J22_PauseContinueToggleRetryAndExit()
	{
		Blackboard.Instance.EnableRegularGame();
		Blackboard.Instance.SetCurrentScenario(Data.LevelId.Desert);
		ArenaScene s = ArenaScene.Build();
		List<string> loads = new List<string>();
		// Scene loads are recorded instead of built, so the retry can be checked by name.
		Host.SceneBuilder = name => loads.Add(name);
		Host.Run(2f);
		PauseMenu pause = s.hud.pauseMenu;

		Scene.Press(s.hud.pauseButton);
		Host.Step(0.02f);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(pause.gameObject.activeSelf);
		Scene.Press(pause.musicButton);
		Assert.False(Blackboard.Instance.IsMusicOn());
		Scene.Press(pause.soundButton);
		Assert.False(Blackboard.Instance.IsSoundOn());
		Scene.Press(pause.continueButton);
		Assert.Equal(1f, Time.timeScale);
		Assert.False(pause.gameObject.activeSelf);

		Scene.Press(s.hud.pauseButton);
		// Retry is pressed right after pausing, without a step; after 1.5 seconds Desert, the
		// current scenario, is the only scene loaded.
		Scene.Press(pause.retryButton);
		Host.Run(1.5f);
		Assert.Equal(new[] { "Desert" }, loads);
	}

	[Fact]
	public void J22_ExitConfirmedGoesToTheGarage()
	{
		Blackboard.Instance.EnableRegularGame();
		ArenaScene s = ArenaScene.Build();
		Host.Run(2f);
		Scene.Press(s.hud.pauseButton);
		Host.Step(0.02f);
		// Exit asks first: the garage pop-up opens, and its continue button goes to the Garage
		// with time running again.
		Scene.Press(s.hud.pauseMenu.exitButton);
		Assert.True(s.arena.popUpGarage.activeSelf);
		Scene.Press(s.arena.continueButtonPop);
		Host.Run(1.5f);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}
}

public class ReviveTests : GameTest
{
	/// <summary>
	/// Builds the arena with the given credits added and a mission out of reach, runs two seconds,
	/// deals 10000 damage to the car and waits 3.5 seconds until it has exploded and the revive
	/// menu shows.
	/// </summary>
	ArenaScene Dead(int credits)
	{
		Blackboard.Instance.EnableRegularGame();
		Blackboard.Instance.IncreaseCreditsCount(credits);
		ArenaScene.Mission(new Mission.GameObjective(Mission.GameObjective.ObjectiveType.ReachWave, 99, Data.VehicleId.None, Data.LevelId.None, Zombie.ZombieType.None, PickableItem.ItemType.None, Data.Id.None, false, 99));
		ArenaScene s = ArenaScene.Build();
		Host.Run(2f);
		s.vehicle.GetComponent<DriverDamageable>().DoDamage(10000, Vector3.zero, true, true);
		Host.Run(3.5f);
		Assert.True(s.vehicle.isExploded());
		Assert.True(s.hud.reviveMenu.gameObject.activeSelf);
		// The joysticks stay hidden behind the menu.
		Assert.False(s.hud.joystickLeft.gameObject.activeSelf);
		return s;
	}

	[Fact]
	public void J23_ReviveForCreditsOrAVideo()
	{
		ArenaScene s = Dead(100);
		Scene.Press(s.hud.reviveMenu.creditsButton);
		// A credits revive is expected to cost half of CreditsForRespawn(0) and restore full
		// health with time running.
		Assert.Equal(100 - Blackboard.Instance.CreditsForRespawn(0) / 2, Blackboard.Instance.GetCreditsCount());
		Assert.Equal(1f, s.vehicle.GetHealthPercentage());
		Assert.False(s.vehicle.isExploded());
		Assert.Equal(1f, Time.timeScale);

		// Dead again: a watched video revives for free.
		Host.Run(5f);
		s.vehicle.GetComponent<DriverDamageable>().DoDamage(10000, Vector3.zero, true, true);
		Host.Run(3.5f);
		Assert.True(s.hud.reviveMenu.gameObject.activeSelf);
		Scene.Press(s.hud.reviveMenu.VideoButtonRevive);
		Host.Run(0.1f);
		Assert.Equal(95, Blackboard.Instance.GetCreditsCount());
		Assert.Equal(1f, s.vehicle.GetHealthPercentage());
	}

	[Fact]
	public void J23_TooFewCreditsDoNotRevive()
	{
		// With no credits, pressing the credits button leaves the car at zero health and the menu
		// open.
		ArenaScene s = Dead(0);
		Scene.Press(s.hud.reviveMenu.creditsButton);
		Assert.Equal(0f, s.vehicle.Health);
		Assert.True(s.hud.reviveMenu.gameObject.activeSelf);

		// The offer's countdown runs out: the stats, then the garage.
		Host.Run(6f);
		Assert.False(s.hud.reviveMenu.gameObject.activeSelf);
		Assert.True(s.hud.statsMenu.gameObject.activeSelf);
		// Sixteen more seconds pass on the stats menu before continue is pressed.
		Host.Run(16f);
		Scene.Press(StatsMenu.continueButton);
		Host.Run(1.5f);
		Assert.Equal("Garage", Application.loadedLevelName);
	}
}

public class GameOverTests : GameTest
{
	[Fact]
	public void J24_GameOverSetsHighScoresPaysCoinsAndGoesToTheGarage()
	{
		Blackboard.Instance.SetCurrentScenario(Data.LevelId.Arena);
		// Goes through AfterGarage, so the host loads the arena after a garage scene; scoreValue
		// 1000 is set on the minion prefab in configure.
		ArenaScene s = ArenaScene.AfterGarage(a =>
		{
			a.minionPrefab.GetComponent<Zombie>().scoreValue = 1000;
			ArenaScene.Mission(new Mission.GameObjective(Mission.GameObjective.ObjectiveType.ReachWave, 99, Data.VehicleId.None, Data.LevelId.None, Zombie.ZombieType.None, PickableItem.ItemType.None, Data.Id.None, false, 99));
		});
		int coins = Blackboard.Instance.GetCoinsCount();
		Host.Run(2f);
		s.KillAll();
		Host.Run(0.5f);
		// Two kills worth 1000 each in a combo score 1000 + 2000 = 3000.
		Assert.Equal(3000, s.hitTracker.TotalScore);

		// The next wave is on when the car dies.
		Host.Run(7.5f);
		s.vehicle.GetComponent<DriverDamageable>().DoDamage(10000, Vector3.zero, true, true);
		Host.Run(3.5f);
		// Cancelling the revive offer ends the run; the score of 3000 is then the all-time best,
		// the Arena best and the leaderboard entry.
		Scene.Press(s.hud.reviveMenu.cancelButton);
		Host.Run(0.1f);
		Assert.True(s.hud.statsMenu.gameObject.activeSelf);
		Assert.Equal(3000, Blackboard.Instance.GetAlwaysHighScore());
		Assert.Equal(3000, Blackboard.Instance.GetScenarioBestScore(Data.LevelId.Arena));
		Assert.Equal(3000, GameCenterBinding.scores[Blackboard.LEADERBOARD_ID]);
		Assert.Equal(coins + 36, Blackboard.Instance.GetCoinsCount());

		// A watched video pays the run's coins again; while it loads, the run can't be left.
		Scene.Press(s.hud.statsMenu.videoDuplica);
		Host.Step(0.02f);
		Assert.False(StatsMenu.continueButton.GetComponent<BoxCollider>().enabled);
		Host.Run(0.1f);
		Assert.Equal(coins + 72, Blackboard.Instance.GetCoinsCount());

		Scene.Press(StatsMenu.continueButton);
		Host.Run(1.5f);
		Assert.Equal("Garage", Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}
}

public class FinalWaveTests : GameTest
{
	[Fact]
	public void J25_LastWavePaysTheChestAndEndsTheRun()
	{
		Blackboard.Instance.EnableRegularGame();
		ArenaScene.Mission(new Mission.GameObjective(Mission.GameObjective.ObjectiveType.ReachWave, 99, Data.VehicleId.None, Data.LevelId.None, Zombie.ZombieType.None, PickableItem.ItemType.None, Data.Id.None, false, 99));
		// A single wave, so killing its two zombies finishes the last wave.
		ArenaScene s = ArenaScene.Build(waves: 1, configure: a => a.minionPrefab.GetComponent<Zombie>().scoreValue = 1000);
		Host.Run(2f);
		s.KillAll();
		Host.Run(0.5f);
		Assert.True(s.arena.popUpFinal.activeSelf);
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(5000 + 36, Blackboard.Instance.GetCoinsCount());

		// The chest button plays the OpenChest state; GameOverCofre then sets the static
		// finishCofre, hides the pop-up and leaves the car exploded.
		Scene.Press(s.arena.CofreButton);
		Assert.Equal("OpenChest", s.arena.cofre.GetComponent<Animator>().currentState);
		Scene.Press(s.arena.GameOverCofre);
		Host.Run(0.1f);
		Assert.True(ArenaMode.finishCofre);
		Assert.False(s.arena.popUpFinal.activeSelf);
		Assert.True(s.vehicle.isExploded());
	}
}

public class TutorialTests : GameTest
{
	[Fact]
	public void J15_TutorialDriveThenShootThenPlay()
	{
		ArenaScene s = ArenaScene.Build();
		// The tutorial is looked up right after Build, before the host runs.
		Tutorial tutorial = GameObject.Find("Tutorial").GetComponentInChildren<Tutorial>();
		Host.Run(2f);
		Assert.True(tutorial.driveLabel.activeSelf);
		Assert.Empty(s.Zombies());

		Vector3 left = s.hud.joystickLeft.transform.position;
		Finger.At(s.hudCamera, left, TouchPhase.Began);
		// Holding the left stick moved for 3.5 seconds advances the tutorial to the shoot step.
		Finger.At(s.hudCamera, left + new Vector3(1, 1, 0), TouchPhase.Moved);
		Host.Run(3.5f);
		Assert.True(tutorial.shootLabel.activeSelf);
		Finger.At(s.hudCamera, left, TouchPhase.Ended);

		Vector3 right = s.hud.joystickRight.transform.position;
		Finger.At(s.hudCamera, right, TouchPhase.Began, 1);
		Finger.At(s.hudCamera, right + new Vector3(0, 1, 0), TouchPhase.Moved, 1);
		Host.Run(3.5f);
		Assert.False(tutorial.gameObject.activeSelf);
		Assert.NotEmpty(s.Zombies());

		// Dying in the tutorial ends the run without the revive offer.
		s.vehicle.GetComponent<DriverDamageable>().DoDamage(10000, Vector3.zero, true, true);
		Host.Run(1f);
		// flagGameOver is static on ArenaMode, so it is read through the class.
		Assert.True(ArenaMode.flagGameOver);
		Assert.True(s.vehicle.isExploded());
		Assert.False(s.hud.reviveMenu.gameObject.activeSelf);
	}
}

public class QualityTests : GameTest
{
	[Fact]
	public void J36_LowQualityDropsSceneryFogAndAvoidance()
	{
		// Quality level 0 and fog are set before Build, so they are in place when ScenarioQuality
		// starts.
		QualitySettings.SetQualityLevel(0);
		Blackboard.Instance.EnableRegularGame();
		RenderSettings.fog = true;
		ScenarioQuality quality = null;
		ArenaScene s = ArenaScene.Build(configure: a =>
		{
			quality = Scene.Add<ScenarioQuality>("Quality");
			// GameObject.Find returns only active objects, so the null checks below hold whether
			// Trees and Rocks are destroyed or deactivated.
			quality.objectsToDisable = new[] { Scene.Obj("Trees"), Scene.Obj("Rocks") };
		});
		Host.Run(2f);
		Assert.Null(GameObject.Find("Trees"));
		Assert.Null(GameObject.Find("Rocks"));
		Assert.False(RenderSettings.fog);
		Assert.All(s.Zombies(), z => Assert.Equal(UnityEngine.AI.ObstacleAvoidanceType.NoObstacleAvoidance, z.GetComponent<UnityEngine.AI.NavMeshAgent>().obstacleAvoidanceType));

		// Disabling the component is expected to turn fog back on.
		quality.enabled = false;
		Assert.True(RenderSettings.fog);
	}
}
