/*
 * Builds an arena scene in code for the tests and gives them handles into it. Build queues the
 * whole layout through Host.Deferred: the cameras, the player's car from Car and Weapon, and the
 * HUD with joysticks from Joystick. It then adds the ArenaMode with its spawn zones, item configs
 * from Config and waves of the minion from MinionPrefab, and runs the optional configure callback
 * last so a test can change any of it. AfterGarage reaches the same Build through the host's scene
 * builder after a garage scene. The instance helpers Zombies, Item and KillAll then act on the
 * built scene, while Mission stores its mission on the Blackboard singleton where the game reads
 * it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;

/// <summary>
/// An arena scene as the level designer lays it out: the arena mode with its waves, spawn zones
/// and item pools, the HUD with its menus and joysticks, and the player's car.
/// </summary>
public class ArenaScene
{
	/// <summary>
	/// These fields are assigned only inside the action Build passes to Host.Deferred, so they stay
	/// null until that action has run.
	/// </summary>
	public ArenaMode arena;
	public Hud hud;
	public HitTracker hitTracker;
	public DriverVehicle vehicle;
	public ZombieBurst burst;
	public GameObject minionPrefab;
	public Camera hudCamera;

	/// <summary>
	/// Object.FindObjectsOfType returns only active objects, so pooled zombies still waiting under
	/// the arena are left out; GetComponentsInChildren with includeInactive true counts the whole
	/// pool instead.
	/// </summary>
	public Zombie[] Zombies() { return UnityEngine.Object.FindObjectsOfType<Zombie>(); }

	/// <summary>A mission whose first objective is given; the other two are out of reach.</summary>
	public static Mission Mission(Mission.GameObjective first)
	{
		// The given objective comes first and two ReachWave objectives with a target of 99 fill
		// the other places, so only the first can make progress; the mission replaces whatever
		// mission the Blackboard held before.
		Mission mission = new Mission();
		mission.objectives.Add(first);
		// Inside this method the bare name Mission in an expression would bind to the method
		// itself, so the enum value below is reached through global::Mission.
		for (int i = 0; i < 2; i++)
			mission.objectives.Add(new Mission.GameObjective(global::Mission.GameObjective.ObjectiveType.ReachWave, 99, Data.VehicleId.None, Data.LevelId.None, Zombie.ZombieType.None, PickableItem.ItemType.None, Data.Id.None, false, 99));
		Blackboard.Instance.Mission = mission;
		return mission;
	}

	/// <summary>A pooled pick-up of the arena, shown at the point.</summary>
	public T Item<T>(Vector3 at) where T : PickableItem
	{
		// Looks through inactive children too and takes the first one that is not active, a pooled
		// item not yet in play; First throws InvalidOperationException if none of type T is
		// inactive.
		T item = arena.GetComponentsInChildren<T>(true).First(i => !i.gameObject.activeSelf);
		item.SpawnAt(at);
		return item;
	}

	public void KillAll()
	{
		// Damage of 10000 is far above the minion's 100 and the boss's 1000 health set by the
		// prefab builders, so one call kills each active zombie.
		foreach (Zombie z in Zombies())
			z.DoDamage(10000, z.transform.position, true, true);
	}

	/// <summary>A zombie prefab: a sprite-animated minion on the Enemy layer.</summary>
	public static GameObject MinionPrefab(string name)
	{
		GameObject prefab = Scene.Prefab(name, typeof(BoxCollider), typeof(Rigidbody), typeof(NavMeshAgent), typeof(MeshRenderer), typeof(ZombieMinion));
		prefab.layer = LayerMask.NameToLayer("Enemy");
		// The box is centered one unit up with height 2, so it spans y 0 to 2 and its bottom sits
		// at the object's pivot on the ground.
		prefab.GetComponent<BoxCollider>().center = new Vector3(0, 1, 0);
		prefab.GetComponent<BoxCollider>().size = new Vector3(1, 2, 1);
		Scene.Add<exSprite>("Sprite", prefab.transform);
		Scene.Add<exSpriteAnimation>("Sprite", prefab.transform);
		prefab.GetComponent<NavMeshAgent>().speed = 20;
		ZombieMinion minion = prefab.GetComponent<ZombieMinion>();
		minion.spawnPrefab = Scene.Particles("Spawn");
		minion.bloodExplosionPrefab = Scene.Particles("Blood");
		minion.damagePrefab = Scene.Particles("Damage");
		minion.electricityPrefab = Scene.Particles("Electricity");
		// Health 100 is a tenth of the 1000 damage Config gives every item, so any single weapon
		// hit kills a minion; scoreValue 2 gives the combo sums the score test asserts.
		minion.health = 100;
		minion.scoreValue = 2;
		return prefab;
	}

	/// <summary>The boss prefab: an animated body whose box holds its pivot, with its life bar and smash shot.</summary>
	public static GameObject BossPrefab()
	{
		GameObject prefab = Scene.Prefab("Zombie Boss", typeof(BoxCollider), typeof(Rigidbody), typeof(NavMeshAgent), typeof(MeshRenderer), typeof(Animation), typeof(ZombieBoss));
		prefab.layer = LayerMask.NameToLayer("Enemy");
		// Center 1.5 with height 4 makes the box span y -0.5 to 3.5, so it encloses the pivot at y
		// 0.
		prefab.GetComponent<BoxCollider>().center = new Vector3(0, 1.5f, 0);
		prefab.GetComponent<BoxCollider>().size = new Vector3(3, 4, 3);
		// Each name gets its own one-second AnimationClip, so every one of these names resolves to
		// a clip in the Animation component.
		foreach (string clip in new[] { "Idle", "PoseCae", "CaidaSuelo", "AtaqueLejos", "AtaqueCerca", "Caminando2", "Muere" })
			prefab.GetComponent<Animation>().AddClip(new AnimationClip { length = 1 }, clip);
		// The lifebar's Level child becomes its bar transform; the boss test expects the Lifebar
		// object to be active after the landing.
		Scene.Add<ProgressiveBar>("Lifebar", prefab.transform).levelBarTransform = Scene.Obj("Lifebar/Level", prefab.transform).transform;
		prefab.GetComponent<NavMeshAgent>().speed = 20;
		ZombieBoss boss = prefab.GetComponent<ZombieBoss>();
		boss.SmashPrefab = Scene.Prefab("Smash", typeof(BoxCollider), typeof(Smash));
		boss.SmashPrefab.GetComponent<Smash>().trailParticlesPrefab = Scene.Prefab("Smash Trail", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		boss.SmashParticlesPrefab = Scene.Prefab("Smash Particles", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		boss.electricityPrefab = Scene.Particles("Boss Electricity");
		boss.bloodExplosionPrefab = Scene.Particles("Boss Blood");
		// The boss test kills this 1000-health boss with lightning damage of 100000 rather than
		// with a weapon.
		boss.health = 1000;
		boss.attackDamage = 10;
		return prefab;
	}

	/// <summary>The player's car with its slots; the machine gun waits in the weapon slot.</summary>
	public static DriverVehicle Car(Transform parent = null)
	{
		// The car is tagged Player and put on the Player layer; the tests reach it only through
		// the returned DriverVehicle.
		GameObject car = Scene.Obj("Player Car", parent);
		car.tag = "Player";
		car.layer = LayerMask.NameToLayer("Player");
		car.AddComponent<Rigidbody>();
		car.AddComponent<BoxCollider>();
		DriverVehicle vehicle = car.AddComponent<DriverVehicle>();
		vehicle.COG = Scene.Obj("COG", car.transform).transform;
		vehicle.Wheel_FL = Scene.Add<WheelCollider>("Wheel FL", car.transform);
		vehicle.Wheel_FR = Scene.Add<WheelCollider>("Wheel FR", car.transform);
		vehicle.Wheel_RL = Scene.Add<WheelCollider>("Wheel RL", car.transform);
		vehicle.Wheel_RR = Scene.Add<WheelCollider>("Wheel RR", car.transform);
		vehicle.WheelModelFL = Scene.Obj("Model FL", car.transform).transform;
		vehicle.WheelModelFR = Scene.Obj("Model FR", car.transform).transform;
		vehicle.WheelModelRL = Scene.Obj("Model RL", car.transform).transform;
		vehicle.WheelModelRR = Scene.Obj("Model RR", car.transform).transform;
		// The torque curve runs from value 1 at key time 0 down to 0 at key time 30; with
		// rear-wheel drive the joystick test expects torque on the rear wheels.
		vehicle.carSpecs.torqueCurve = new AnimationCurve(new Keyframe(0, 1), new Keyframe(30, 0));
		vehicle.carSpecs.WheelDrive = Vehicle.CarSpecs.WheelDriveType.Rear;
		Transform weaponSlot = Scene.Obj("WeaponSlot", car.transform).transform;
		weaponSlot.localPosition = new Vector3(0, 1.5f, 0);
		// Walks Data.Id by value from MachineGun to FlameThrower, so every id in that range gets a
		// weapon object under the slot.
		for (Data.Id id = Data.Id.MachineGun; id <= Data.Id.FlameThrower; id++)
			Weapon(id, weaponSlot);
		// The slash-separated names are the paths the equipment test later looks up with
		// Transform.Find, such as LateralSlot Left/LateralLightning.
		Scene.Add<Spikes>("FrontalSlot/FrontalSpikes", car.transform);
		Scene.Add<SteelWall>("FrontalSlot/FrontalSteelWall", car.transform);
		Scene.Obj("FrontalWeaponSlot", car.transform);
		foreach (string side in new[] { "LateralSlot Left", "LateralSlot Right" })
		{
			Scene.Add<SteelWall>(side + "/LateralSteelWall", car.transform);
			Scene.Add<Lightning>(side + "/LateralLightning", car.transform);
		}
		return vehicle;
	}

	/// <summary>A weapon as its prefab is made: the tip, the shots it pools and its effects.</summary>
	public static Weapon Weapon(Data.Id id, Transform slot)
	{
		// The object takes the item's resource name, which the weapon test compares with
		// weapon.name to check which weapon GetComponentInChildren found.
		GameObject go = Scene.Obj(Data.GetItemResourceName(id), slot);
		Scene.Obj("WeaponTip", go.transform).AddComponent<ParticleSystem>();
		Weapon weapon;
		// Each case adds the weapon component and sets up the shot prefab it uses; the default
		// case covers MachineGun and any id without a case of its own.
		switch (id)
		{
		case Data.Id.Shotgun:
			weapon = go.AddComponent<Shotgun>();
			((Shotgun)weapon).MachineGunShotPrefab = Scene.Prefab("Pellet", typeof(BoxCollider), typeof(MachineGunShot));
			((Shotgun)weapon).shotVelocity = 100;
			break;
		case Data.Id.Gatling:
			weapon = go.AddComponent<Gatling>();
			Scene.Obj("Cannon", go.transform);
			Gatling gatling = (Gatling)weapon;
			gatling.GatlingShotPrefab = Scene.Prefab("GatlingShot", typeof(LineRenderer), typeof(GatlingShot));
			gatling.shotDuration = 0.1f;
			gatling.shotCooldown = 0.05f;
			break;
		case Data.Id.RocketLauncher:
			weapon = go.AddComponent<RocketLauncher>();
			GameObject rocket = Scene.Prefab("Rocket", typeof(BoxCollider), typeof(Rocket));
			Scene.Add<ParticleSystem>("RocketTrail", rocket.transform);
			rocket.GetComponent<Rocket>().explosionPrefab = Scene.Particles("Rocket Explosion");
			((RocketLauncher)weapon).RocketPrefab = rocket;
			((RocketLauncher)weapon).shotVelocity = 50;
			break;
		case Data.Id.Railgun:
			weapon = go.AddComponent<RailGun>();
			// The railgun has one LineRenderer on itself and another on its Spiral child, which
			// also carries the Spiral component.
			go.AddComponent<LineRenderer>();
			Scene.Add<LineRenderer>("Spiral", go.transform);
			Scene.Add<Spiral>("Spiral", go.transform);
			RailGun rail = (RailGun)weapon;
			rail.railgunMarkPrefab = Scene.Prefab("RailgunMark", typeof(RailgunMark));
			rail.fireParticlesPrefab = Scene.Prefab("RailFire", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			break;
		case Data.Id.GrenadeLauncher:
			weapon = go.AddComponent<GrenadeLauncher>();
			GameObject grenade = Scene.Prefab("Grenade", typeof(BoxCollider), typeof(Rigidbody), typeof(Grenade));
			Scene.Add<ParticleSystem>("Trail", grenade.transform);
			grenade.GetComponent<Grenade>().explosionPrefab = Scene.Particles("Grenade Explosion");
			((GrenadeLauncher)weapon).GrenadePrefab = grenade;
			((GrenadeLauncher)weapon).grenadeTimer = 2;
			((GrenadeLauncher)weapon).forceToApplyToGrenade = 10;
			break;
		case Data.Id.FlameThrower:
			weapon = go.AddComponent<Flamethrower>();
			((Flamethrower)weapon).flamethrowerParticlesPrefab = Scene.Prefab("Flames", typeof(ParticleSystem)).GetComponent<ParticleSystem>();
			((Flamethrower)weapon).rotationVelocity = 10;
			((Flamethrower)weapon).ammunitionConsumptionSpeed = 10;
			break;
		default:
			weapon = go.AddComponent<MachineGun>();
			((MachineGun)weapon).MachineGunShotPrefab = Scene.Prefab("MachineGunShot", typeof(BoxCollider), typeof(MachineGunShot));
			((MachineGun)weapon).shotVelocity = 100;
			break;
		}
		// Every weapon gets range 50, well past the zombie the weapon test places 8 units ahead of
		// the car.
		weapon.range = 50;
		return weapon;
	}

	/// <summary>Stats for an item at every level: strong enough to kill a zombie with one hit.</summary>
	public static ItemSettings.ItemConfig Config(Data.Id id)
	{
		// min and max share one stats object, so each level of each item has the same values:
		// damage 1000 kills a 100-health minion in one hit, maxHits 3 matches the third hit that
		// breaks the spikes and lightning, and duration 1 matches the stun the lightning test
		// waits out.
		ItemSettings.ItemStats stats = new ItemSettings.ItemStats { damage = 1000, baseAmmunition = 50, cooldown = 0.05f, radius = 15, shotAngle = 20, numberOfShotsPerTrigger = 3, maxHits = 3, damageMultiplier = 5, damageReductionMultiplier = 0.5f, duration = 1 };
		return new ItemSettings.ItemConfig { itemId = id, min = stats, max = stats };
	}

	/// <summary>
	/// Builds a joystick on the UI layer with a 4 by 4 box collider for touches and an exSprite
	/// knob child; movementSphereRadius 3 equals the 3-unit offset the weapon test moves the right
	/// stick.
	/// </summary>
	static JoystickControl Joystick(string name, Transform parent)
	{
		JoystickControl stick = Scene.Add<JoystickControl>(name, parent);
		stick.gameObject.layer = LayerMask.NameToLayer("UI");
		stick.gameObject.AddComponent<BoxCollider>().size = new Vector3(4, 4, 0.1f);
		stick.joystickButtonSprite = Scene.Add<exSprite>("Knob", stick.transform);
		stick.movementSphereRadius = 3f;
		return stick;
	}

	/// <summary>The arena as a player reaches it in the regular game: loaded after a garage visit.</summary>
	public static ArenaScene AfterGarage(Action<ArenaScene> configure = null)
	{
		// The garage is built and stepped once before the arena load.
		GarageScene.Build();
		Host.Step(0.02f);
		ArenaScene s = null;
		// The builder ignores the scene name it is given; s stays null unless the host invokes
		// this builder during LoadScene.
		Host.SceneBuilder = name => s = Build(configure: configure);
		Host.LoadScene("Arena");
		return s;
	}

	/// <summary>Builds the arena; configure runs last, before the scene wakes.</summary>
	public static ArenaScene Build(int zombiesPerWave = 2, int waves = 3, Action<ArenaScene> configure = null)
	{
		// s is returned right away, while its fields are filled only inside the deferred action
		// below.
		ArenaScene s = new ArenaScene();
		Scene.Transition();
		Host.Deferred(() =>
		{
			Scene.Add<ParticleControllerShuriken>("Particles");
			Scene.Add<AudioSource>("Host");
			Scene.Add<ArenaHost>("Host");
			Scene.Add<AudioSource>("Crowd");
			Scene.Add<ArenaCrowd>("Crowd");
			Camera game = Scene.Add<Camera>("Game Camera");
			game.tag = "MainCamera";
			// The game camera sits 40 up and 30 back, looking at the origin where the arena is
			// laid out.
			game.transform.position = new Vector3(0, 40, -30);
			game.transform.LookAt(Vector3.zero);
			game.gameObject.AddComponent<ArenaCamera>();
			// The HUD camera is orthographic with half-height 10 and depth 1, placed at x 1000 so
			// it frames the HUD set 10 units in front of it and not the arena near the origin.
			s.hudCamera = Scene.Add<Camera>("HudCamera");
			s.hudCamera.orthographic = true;
			s.hudCamera.orthographicSize = 10;
			s.hudCamera.depth = 1;
			s.hudCamera.transform.position = new Vector3(1000, 0, -10);
			s.hudCamera.gameObject.AddComponent<InputManager>();
			Scene.Obj("PopUpNoVideo");
			Scene.Obj("FondoMisionesGameOver");
			Scene.Obj("LoadingVideo");
			Scene.Add<AdmobMelriDex>("AdsLibsAdmob");
			Scene.Add<BravoTextEx2D>("labelCurrentWave");
			Scene.Add<BravoTextEx2D>("labelHighScore");
			s.hitTracker = Scene.Add<HitTracker>("HitTracker");
			// The car is built before the ArenaMode; the arena test expects it to end up at
			// vehicleSpawnPoint once the scene runs.
			s.vehicle = Car();
			s.arena = Scene.Add<ArenaMode>("Arena");

			s.hud = Scene.Add<Hud>("Hud");
			s.hud.transform.position = s.hudCamera.transform.position + new Vector3(0, 0, 10);
			// The joysticks sit 6 units left and right of center and 5 down, inside the HUD
			// camera's 20-unit-high view.
			s.hud.joystickLeft = Joystick("JoystickLeft", s.hud.transform);
			s.hud.joystickLeft.transform.localPosition = new Vector3(-6, -5, 0);
			s.hud.joystickRight = Joystick("JoystickRight", s.hud.transform);
			s.hud.joystickRight.transform.localPosition = new Vector3(6, -5, 0);
			s.hud.creditsStorePopup = Scene.Credits(Scene.Add<PopUpCredits>("CreditsStore", s.hud.transform));
			// The lines below dereference hud fields such as scoreCounter, mission1, reviveMenu
			// and statsMenu without assigning them, so this call must have set them.
			Scene.Wire(s.hud, 2);
			s.hud.scoreCounter.text = "0";
			s.hud.mission1.AddComponent<Animator>();
			s.hud.reviveMenu.revivirAnimacion.AddComponent<Animator>();
			s.hud.healthBar.maxValue = 1;
			s.hud.ammoBar.maxValue = 1;
			Scene.Wire(Scene.Add<Tutorial>("Tutorial/Steps"));
			s.hud.damageFlash.AddComponent<MeshRenderer>();
			Scene.Add<BravoTextEx2D>("Texts/UnlockedItemLabel", s.hud.unlockMenu.transform);
			Scene.Add<BravoTextEx2D>("Texts/NextItemLabel", s.hud.unlockMenu.transform);
			Scene.Obj("Texts/NextLabel", s.hud.unlockMenu.transform);
			Scene.Obj("Items", s.hud.unlockMenu.transform);
			Scene.Add<MeshButton>("MenuFrame", s.hud.unlockMenu.transform);
			Scene.Add<ToggleSpriteButton>("Next Unlock Sprite/Icon", s.hud.unlockMenu.transform);
			Scene.Add<BravoTextEx2D>("Texts/ReviveCountDown", s.hud.reviveMenu.transform);
			Transform stats = s.hud.statsMenu.transform;
			MissionProgressMenu missions = Scene.MissionMenu(Scene.Add<MissionProgressMenu>("MissionProgress", stats));
			missions.misiones2.AddComponent<Animator>();
			missions.rewardComplete.AddComponent<Animator>();
			Scene.Obj("OffLine", stats);
			Scene.Add<exSpriteFont>("FacebookFirstTime/Cash", stats);
			Scene.Add<SpriteButton>("FacebookFirstTime/Button", stats);
			Scene.Obj("Stats", stats);
			// continueButton is static on StatsMenu, so the tests read it through the class rather
			// than through the hud.
			StatsMenu.continueButton = Scene.Add<ToggleSpriteButton>("MenuFrameBottom/ContinueButton", stats);
			s.hud.statsMenu.counter = new StatsMenu.Counter[3];
			for (int i = 0; i < 3; i++)
				s.hud.statsMenu.counter[i] = new StatsMenu.Counter { label = Scene.Add<exSpriteFont>("Counter" + i, stats) };
			Scene.Add<CoinsAnimation>("Stats/Coins", stats).statsMenu = s.hud.statsMenu;

			ArenaMode arena = s.arena;
			arena.vehicleSpawnPoint = Scene.Obj("SpawnPoint").transform;
			arena.zombiesSpawnZones = new[] { Scene.Add<SpawnZone>("Zone North"), Scene.Add<SpawnZone>("Zone South") };
			arena.zombiesSpawnZones[0].transform.position = new Vector3(0, 0, 60);
			arena.zombiesSpawnZones[1].transform.position = new Vector3(0, 0, -60);
			arena.barrelsSpawnZones = new[] { Scene.Add<SpawnZone>("Barrel Zone") };
			arena.barrelsSpawnZones[0].transform.position = new Vector3(60, 0, 0);
			arena.barrelsPrefab = Scene.Prefab("Barrel", typeof(BoxCollider), typeof(Explosive));
			arena.itemSettings = Scene.Add<ItemSettings>("ItemSettings");
			// One config per entry of Data.itemTable, with index i cast to Data.Id, so entry i
			// gets the config for id i.
			arena.itemSettings.itemSettings = new ItemSettings.ItemConfig[Data.itemTable.Length];
			for (int i = 0; i < Data.itemTable.Length; i++)
				arena.itemSettings.itemSettings[i] = Config((Data.Id)i);
			arena.itemPrefabs = new[]
			{
				Scene.Prefab("Health Item", typeof(BoxCollider), typeof(HealthItem)),
				Scene.Prefab("Ammunition Item", typeof(BoxCollider), typeof(AmmunitionItem)),
				Scene.Prefab("Gear Item", typeof(BoxCollider), typeof(GearItem)),
			};
			// As with the hud, mision2 and cofre are dereferenced right after this call without
			// being assigned here.
			Scene.Wire(arena, 2);
			arena.mision2.AddComponent<Animator>();
			arena.cofre.AddComponent<Animator>();
			// A 400 by 400 ground box 1 unit thick, centered at y -0.5 so its top face is at y 0,
			// the height the boss test expects the boss to land at.
			Scene.Add<BoxCollider>("Ground").size = new Vector3(400, 1, 400);
			GameObject.Find("Ground").transform.position = new Vector3(0, -0.5f, 0);

			// arenaConfig is read only after the arena is wired; each wave becomes one Burst of
			// the single minion type with zombiesPerWave as both its count and maximum, so the
			// defaults give 3 waves of 2.
			s.burst = arena.arenaConfig;
			s.minionPrefab = MinionPrefab("Zombie Minion");
			s.burst.zombies = new List<Zombie> { s.minionPrefab.GetComponent<Zombie>() };
			s.burst.bursts = new ZombieBurst.Burst[waves];
			for (int i = 0; i < waves; i++)
			{
				s.burst.bursts[i] = new ZombieBurst.Burst { zombieTroops = new[] { zombiesPerWave }, maxZombieTroops = new[] { zombiesPerWave } };
			}
			// configure runs after everything above, so it can replace prefabs, waves or zones
			// before the scene runs.
			if (configure != null)
				configure(s);
		});
		return s;
	}
}
