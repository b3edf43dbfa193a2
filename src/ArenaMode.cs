/*
 * Runs one arena match as a frame-driven state machine: Update fires a state's enter handler once
 * when the state changes, then calls that state's update handler on every frame. Awake builds
 * pools of zombies, pickup items and barrels up front. Later phases reuse pooled objects by
 * switching them on and off rather than creating new ones. During Play, zombies are refilled every
 * 0.25 s from the current burst's troop counts, and items, barrels, crowd spreading and dynamic
 * scenery run on their own timers. Clearing a burst moves to Intermission, which advances the
 * burst and may load another scenario. A dead vehicle goes through Revive and ReviveWait back to
 * Play, or to End, which shows unlock menus and then the stats.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using static Data;

public class ArenaMode : MonoBehaviour
{
	/// <summary>
	/// Copies made of each of the four named item prefabs in Awake; any other item prefab gets a
	/// pool of one.
	/// </summary>
	private const int HEALTH_ITEM_POOL_SIZE = 3;
	private const int AMMUNITION_ITEM_POOL_SIZE = 3;
	private const int GEAR_ITEM_POOL_SIZE = 3;
	private const int COINS_ITEM_POOL_SIZE = 3;
	
	/// <summary>
	/// Fixed number of barrels made in Awake, so at most this many can be active at once regardless
	/// of a burst's minBarrels.
	/// </summary>
	private const int BARRELS_POOL_SIZE = 5;
	
	private const int REPEAT_LAST_N_WAVES = 4;
	
	private const float REPEAT_WAVE_DIFFICULTY_INCREASE = 0.25f;

	public AudioClip gameMusic;

	/// <summary>
	/// Supplies the zombie type list, the per-burst troop tables and the pendingTroops counters
	/// that LoadZombieBurst and OnPlayUpdate read and write.
	/// </summary>
	public ZombieBurst arenaConfig;
	public SpawnZone[] zombiesSpawnZones;
	
	private ReviveMenu reviveMenu;
	
	private Tutorial tutorial;
	// this vehicle configuration is used only during the tutorial part
	public VehicleConfiguration tutorialVehicleConfig;
	
	public Transform[] ambushPoints;
	
	public ParticleSystem[] newWaveParticles;
	
	[System.Serializable]
	public class ItemSpawnZone {
        public SpawnZone spawnZone;
		[HideInInspector]
        public PickableItem.ItemType itemType = PickableItem.ItemType.None;
	}
	
	public ItemSpawnZone[] itemsSpawnZones;
	// item prefabs used to create the pools
	public GameObject[] itemPrefabs;
	// this config prefab is shared with all items
	public ItemSettings itemSettings;
	
	public SpawnZone[] barrelsSpawnZones;
	public GameObject barrelsPrefab;
	
	public Transform vehicleSpawnPoint;

	public AudioClip[] singleZombieSounds;
	public int levelChangeBeforeBurst;

	/// <summary>
	/// Countdown in seconds until the next random zombie sound during Play, reset to 0.5 to 3.5 s
	/// after each sound.
	/// </summary>
	private float singleZombieTimer;

	private enum State
	{
		Start,
		Tutorial,
		Play,
		Intermission,
		Revive,
		ReviveWait,
		End,
		None
	};
	// state machine step
	private State previousState;
	// state machine step
	private State currentState;
	
	// elapsed time in the state
	private float stateTimer;
	// elapsed time helpers
	private float spreadMobTimer;

	// hud reference
	private Hud hud;
	
	// current burst initialized to the first burst of the list
	public int currentZombieBurst;
	// attacking zombies list
	private List<Zombie> attackingZombies;
	// vehicle reference
	private DriverVehicle vehicle;
	private Transform vehicleTransform;
	// killed zombies in the current burst
	private int killedZombies;
	// number of items casted in the current burst
	private int itemsCastedonBurst;
	
	// dictionary of zombie pools to use depending of their type
	private Dictionary<string, Zombie[]> zombies;
	// dictionary of item pools to use depending of their type
	private Dictionary<string, GameObject[]> items;
	// explosive barrels array
	private Explosive[] barrels;

	/// <summary>
	/// True once every new-wave particle system has finished and been switched off, so OnPlayUpdate
	/// stops polling them.
	/// </summary>
	private bool newWaveParticlesDisabled;

	// cache for unlock menu stuff
	private ArenaHost arenaHost;
	private ArenaCrowd arenaCrowd;
	/// <summary>
	/// Filled through AddToUnlockItemList and shown one entry at a time by OnEndUpdate, with
	/// unlockedItemIndex as the cursor.
	/// </summary>
	private List<Data.Id> itemsToUnlock = new List<Data.Id>();
	private int unlockedItemIndex = 0;
	
	/// <summary>
	/// Counts random coin drops from CastEndBurstItems; once it reaches 3, no more are rolled in
	/// this match.
	/// </summary>
	private int waveSpawnedCoinsItems = 0;

	/***************/

	public GameObject mision1;
	
	// MENU STATS
	public StatsMenu statsMenu;
	private HitTracker hitTracker;
	
	// recibe los datos de cofre
	public exSpriteFont scorePrueba,scoreZombiesPrueba,scoreMoneyPrueba;
	public GameObject mision2;
	public static int desactivoPanel;
	
	public static GameObject popUpNoVideo;
	public GameObject popUpFinal;
	public GameObject popUpGarage;
	public GameObject missionProgress;
	public GameObject pauseMenu;
	public ToggleSpriteButton continueButtonPop;
	public ToggleSpriteButton backButtonPop;
	public ToggleSpriteButton CofreButton;
	public ToggleSpriteButton GameOverCofre;
	/// <summary>
	/// Set when the last burst is cleared; it stops OnPlayEnter from running and stops
	/// LoadZombieBurst from spawning.
	/// </summary>
	private bool finalJuego = false;
	public GameObject cofre;
	public exSpriteFont quito1;
	public exSpriteFont quito2;
	public exSprite quito3;
	public static bool finishCofre;
	
	// Joystics
	public GameObject joysticks;
	
	public GameObject topFrame;
	public GameObject fondoPause;
	
	public static bool isGACompleted;
	public GameObject[] dynamicObjects;
	/// <summary>
	/// Starts at zero, so on the first Play frame it goes negative and the dynamic objects toggle
	/// straight away.
	/// </summary>
	private float dynamicTimer; 
	public float dynamicObjectsBaseActivationTime = 15f;
	private bool dynamicObjectsEnabled = true;
	
	// First coins
	private float timerFirstCoins;
	public GameObject firstCoinsInfo;
	
	private int oleadaFinal = 30;
	
	/// <summary>
	/// Scales every burst's difficulty modifier when zombies are set up; it keeps its value of 1
	/// across the code shown.
	/// </summary>
	private float repeatWaveDifficultyMultiplier = 1f;
	
	#region public variables	
	public int GetIdxZombieBurst(){		
		return currentZombieBurst;
	}
	#endregion
	
	private void Awake()
	{	
	
		popUpNoVideo = GameObject.Find("PopUpNoVideo");
		
		// Awake runs before OnEnable on the same component, so this reference and hud are already
		// set when OnEnable subscribes.
		tutorial = GameObject.Find("Tutorial").GetComponentInChildren<Tutorial>();
		
		// Si no es un tutorial activamos la publi
		if (Blackboard.Instance.GetCurrentGameMode() != GameState.GameMode.Tutorial || Blackboard.Instance.GetNumberOfTutorialPlays() > 1 || MogaController.Instance != null){
			if(!Blackboard.Instance.GetAdsFreePurchased())
				BurstlyBinding.ShowFullscreen();
			tutorial.gameObject.SetActiveRecursively(false);
		}
	
		finishCofre = false;
		
		previousState = State.None;
		currentState = State.None;
		
		newWaveParticlesDisabled = true;
		foreach (ParticleSystem wavePs in newWaveParticles){
			wavePs.Stop();
			wavePs.gameObject.SetActiveRecursively(false);
		}
		
		// An already placed vehicle in the scene is reused; otherwise the prefab at
		// "Vehicles/<name>" for the current vehicle id is loaded from Resources.
		vehicle = FindObjectOfType(typeof(DriverVehicle)) as DriverVehicle;
		if (vehicle == null)
		{
			string vehicleName = Blackboard.Instance.GetVehicleName(Blackboard.Instance.GetCurrentVehicleId());
			string resPath = "Vehicles/" + vehicleName;
			
			GameObject vehicleInstance = Instantiate(Resources.Load(resPath)) as GameObject;
			vehicle = vehicleInstance.GetComponent<DriverVehicle>();
		}
		VehicleConfiguration configToUse;
		if (Blackboard.Instance.GetCurrentGameMode() == GameState.GameMode.Tutorial)
			configToUse = tutorialVehicleConfig;
		else
			configToUse = Blackboard.Instance.GetCurrentVehicleConfig();
		vehicle.InitVehicle(configToUse, itemSettings);

		vehicleTransform = vehicle.transform;
		vehicleTransform.position = vehicleSpawnPoint.position;
		vehicleTransform.rotation = vehicleSpawnPoint.rotation;

		attackingZombies = new List<Zombie>();
		// One pending counter per zombie type, indexed in the same order as arenaConfig.zombies
		// and the bursts' troop arrays.
		arenaConfig.pendingTroops = new int[arenaConfig.zombies.Count];

		// zombie pool creation
		zombies = new Dictionary<string, Zombie[]>();
		foreach (Zombie zombieType in arenaConfig.zombies)
		{
			// Only the first entry of a given type name creates a pool, and types whose maximum is
			// zero get none, so GetAvailableZombie returns null for them.
			if (!zombies.ContainsKey(zombieType.name))
			{
				int maxInstances = arenaConfig.GetMaxZombies(zombieType.name);
				if (maxInstances > 0)
				{
					Zombie[] zombiesOfAType = new Zombie[maxInstances];
					for (int i = 0; i < maxInstances; ++i)
					{
						GameObject tmpZombie = Instantiate(zombieType.gameObject, vehicleSpawnPoint.position, Quaternion.identity) as GameObject;
						// The instance keeps the type name instead of the "(Clone)" name, because
						// GetAttackingZombieCountOfType matches zombies by this name.
						tmpZombie.name = zombieType.name;
						tmpZombie.transform.parent = transform;
						zombiesOfAType[i] = tmpZombie.GetComponent<Zombie>();
						tmpZombie.SetActiveRecursively(false);					
					}
					zombies.Add(zombieType.name, zombiesOfAType);
				}
			}
		}
		
		items = new Dictionary<string, GameObject[]>();
		foreach (GameObject itemTypePrefab in itemPrefabs)
		{
			if(!items.ContainsKey(itemTypePrefab.name))
			{
				// Pools are keyed by prefab name, and GetAvailableItem looks items up by these
				// exact strings.
				int poolSize = 1;
				switch(itemTypePrefab.name)
				{
				case "Health Item":
					poolSize = HEALTH_ITEM_POOL_SIZE;
					break;
				case "Ammunition Item":
					poolSize = AMMUNITION_ITEM_POOL_SIZE;
					break;
				case "Gear Item":
					poolSize = GEAR_ITEM_POOL_SIZE;
					break;
				case "Coins Item":
					poolSize = COINS_ITEM_POOL_SIZE;
					break;
				}
				
				GameObject[] itemsOfAType = new GameObject[poolSize];
				for (int i = 0; i < poolSize; ++i)
				{
					GameObject tmpItem = Instantiate(itemTypePrefab, Vector3.zero, Quaternion.identity) as GameObject;
					tmpItem.transform.parent = transform;
					itemsOfAType[i] = tmpItem;
					tmpItem.SetActiveRecursively(false);
				}
				items.Add(itemTypePrefab.name, itemsOfAType);
			}
		}
		
		barrels = new Explosive[BARRELS_POOL_SIZE];
		for (int i = 0; i < BARRELS_POOL_SIZE; ++i)
		{
			GameObject tmpBarrel = Instantiate(barrelsPrefab, Vector3.zero, Quaternion.identity) as GameObject;
			tmpBarrel.transform.parent = transform;
			barrels[i] = tmpBarrel.GetComponent<Explosive>();
			tmpBarrel.SetActiveRecursively(false);
		}
		
		// The HUD is hidden until OnStartEnter shows it.
		hud = FindObjectOfType(typeof(Hud)) as Hud;
		hud.Hide();
		
		arenaCrowd = FindObjectOfType(typeof(ArenaCrowd)) as ArenaCrowd;
		arenaHost = FindObjectOfType(typeof(ArenaHost)) as ArenaHost;
	}

	/***************/
	
	private bool hasShownMessage;
	
	/***************/
	
	// Subscribe to the receive revival call
	private void OnEnable()
	{
		// Each handler subscribed here is removed in OnDisable; the null checks skip fields that
		// were never set.
		if (hud != null)
		{
			hud.onRevivalWanted += OnRevivalWanted;
			hud.onRevivalRejected += OnRevivalRejected;
		}
		if (tutorial != null)
		{
			tutorial.onTutorialEnd += OnTutorialEnd;
		}
		if(continueButtonPop != null)
			continueButtonPop.onTouch += ContinueButtonPop_onTouch;
		if(backButtonPop != null)
			backButtonPop.onTouch += BackButtonPop_onTouch;
		if(GameOverCofre != null)
			GameOverCofre.onTouch += GameOverCofre_onTouch;
		if(CofreButton != null)
			CofreButton.onTouch += CofreButton_onTouch;
		
	}

	/***************/
	
	// Unsubscribe to the receive revival call
	private void OnDisable()
	{
		if (hud != null)
		{
			hud.onRevivalWanted -= OnRevivalWanted;
			hud.onRevivalRejected -= OnRevivalRejected;
		}
		if (tutorial != null)
		{
			tutorial.onTutorialEnd -= OnTutorialEnd;
		}
		if(continueButtonPop != null)
			continueButtonPop.onTouch -= ContinueButtonPop_onTouch;
		if(backButtonPop != null)
			backButtonPop.onTouch -= BackButtonPop_onTouch;
		if(CofreButton != null)
			CofreButton.onTouch -= CofreButton_onTouch;
		if(GameOverCofre != null)
			GameOverCofre.onTouch -=GameOverCofre_onTouch;
	}
	
	public static bool flagGameOver = false;
	// Use this for initialization
	void Start () {
		// Objects found by GameObject.Find in Awake must be active at that time, so the popup is
		// only hidden here, after it has been found.
		popUpNoVideo.SetActive(false);
		hitTracker = FindObjectOfType(typeof(HitTracker)) as HitTracker;
		
		PlayGameMusic();
		
		// The first-coins hint is destroyed once the bonus has been used; otherwise it stays
		// hidden until CastEndBurstItems shows it.
		if (Blackboard.Instance.GetFirstCoinsConsumed())
			DestroyFirstCoinsInfo();
		else
			HideFirstCoinsInfo();
		
		// The enter handler for Start runs on the next Update, because ChangeState only records
		// the new state.
		ChangeState(State.Start);
		
		desactivoPanel = 0;
	}
	
	/***************/
	
	public void PlayGameMusic()
	{
		if (Blackboard.Instance.IsMusicOn())
		{
			MusicManager.Instance.setVolume(0.3f);
			MusicManager.Instance.playMusic(gameMusic, true, 0.25f, true);
		}
	}
	
	/***************/
	
	private void OnTutorialEnd()
	{
		ChangeState(State.Play);
	}

	private void CofreButton_onTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		// Only plays the chest animation; the state change happens in GameOverCofre_onTouch.
		cofre.GetComponent<Animator>().Play("OpenChest");
		Debug.Log("Animamos el cofre");
	}
	
	private void GameOverCofre_onTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		Debug.Log("Intentando llegar al gameOver");
		// Hides the score labels, moves to End and sets finishCofre, which makes Update switch off
		// mision1 from then on.
		quitoHighScoreCofre();
		ChangeState(State.End);
		finishCofre = true;
		hud.message.gameObject.SetActive(false);
		popUpFinal.SetActive(false);
	}
	
	public void quitoHighScoreCofre()
	{
		hud.scoreCounter.gameObject.SetActive(false);
		hud.labelHighScore.gameObject.SetActive(false);
		hud.labelScore.gameObject.SetActive(false);
		quito1.gameObject.SetActive(false);
		quito2.gameObject.SetActive(false);
		quito3.gameObject.SetActive(false);
	}
	
	private void ContinueButtonPop_onTouch (DeviceInput _touchInfo, GameObject _sender)
	{
		// guarda los datos de la partida
		Blackboard.Instance.SaveGame();
		// Time is restored before loading, because the last-wave popup and the end of the game set
		// timeScale to 0.
		Time.timeScale = 1f;
		
		GameObject transitionScene = Instantiate(Resources.Load("Transitions/SimpleTransition",typeof(GameObject))) as GameObject;
		
		SceneLoader.LoadScene("Garage", transitionScene, false);
		
		Debug.Log("SALIMOS Y VOLVEMOS AL GARAGE");
	}
	
	private void BackButtonPop_onTouch (DeviceInput _touchInfo, GameObject _sender)
	{
		// Closes the garage popup and brings back the pause backdrop, the joysticks and normal
		// time, clearing the HUD pause flag.
		fondoPause.SetActive(true);
		topFrame.SetActive(true);
		
		popUpGarage.SetActive(false);
		joysticks.SetActiveRecursively(true);
		Time.timeScale = 1f;
		Hud.isPauseEnabled = false;
	}

	/***************/
	
	private void Update()
	{
		// Registramos el timepo que esta jugando el usuario
		Blackboard.Instance.ThreatTimePlaying();
		// Desactivamos joystics si el popUp del Garage esta activo
		if (popUpGarage.activeSelf){
			// Runs every frame while the popup is open, so joysticks stay off even if something
			// else turns them on.
			joysticks.SetActiveRecursively(false);
		}
		// Cuando el jugador decide no seguir jugando y salir del juego
		if (finishCofre) {
			mision1.SetActive(false);
		}
		// Enter handlers run only on the frame after a change; ChangeState called inside a handler
		// takes effect on the next Update.
		if (currentState != previousState)
		{
			switch (currentState)
			{
				case State.Start:
					OnStartEnter();
					break;
				case State.Tutorial:
					OnTutorialEnter();
					break;
				case State.Play:
					// After the final wave a move to Play skips OnPlayEnter, so no new burst is
					// loaded.
					if(!finalJuego)
						OnPlayEnter();
					break;
				case State.Intermission:
					OnIntermissionEnter();
					break;
				case State.Revive:
					OnReviveEnter();
					break;
				case State.ReviveWait:
					OnReviveWaitEnter();
					break;
				case State.End:
					OnEndEnter();
					break;
			}
			previousState = currentState;
		}
		switch (currentState)
		{
			case State.Start:
				OnStartUpdate();
				break;
			case State.Play:
				OnPlayUpdate();
				break;
			case State.Intermission:
				OnIntermissionUpdate();
				break;
			case State.Revive:
				OnReviveUpdate();
				break;
			case State.ReviveWait:
				OnReviveWaitUpdate();
				break;
			case State.End:
				OnEndUpdate();
				break;
		}
		
		// With a Moga controller, the info menu is shown every frame and the A or B key toggles
		// pause.
		if(MogaController.Instance != null)
			hud.ShowInfoMenu();
		
		//Hud Pause
		if (MogaController.Instance != null){
			bool result = MogaController.Instance.wasKeyPressed(MogaController.Keys.A)
				 || MogaController.Instance.wasKeyPressed(MogaController.Keys.B);
			if (result) {
				hud.TogglePause();
			}
			//Te pasa del tutorial
			if(currentState == State.Tutorial){
				// A controller skips the tutorial at once, switching it off and entering Play.
				tutorial.gameObject.SetActiveRecursively(false);
				ChangeState(State.Play);
			}
		}

		//TIEMPOS
		if (firstCoinsInfo != null && firstCoinsInfo.activeSelf)
			if ((timerFirstCoins -= Time.deltaTime) <= 0f)
				DestroyFirstCoinsInfo();
		
		// Set to 1 by OnEndEnter in tutorial mode, keeping mision1 hidden every frame after.
		if (desactivoPanel == 1){
			mision1.SetActive(false);
		}
	
	}
	
	/***************/
	
	private void ChangeState(State state)
	{		
		// Only records the request; previousState still differs, so Update fires the matching
		// enter handler next frame.
		currentState = state;
	}

	/***************/
	
	// Pick one zone and spawn the zombie on a random point on that zone
	private Vector3 GetClosestSpawnPosition(ref SpawnZone[] _spawnZones, bool _onGround)
	{
		// find the closest zone to the entrance
		float minDistentranceToSpawnZone = float.MaxValue;
		// Picks the zone nearest the vehicle by squared distance; with zones at squared distances
		// 400 and 100, index 1 wins.
		int closestspawnZone = 0;
		for (int i = 0; i < _spawnZones.Length; ++i)
		{
			float playerDistanceToSpawnZone = (_spawnZones[i].transform.position - vehicle.transform.position).sqrMagnitude;
			if (playerDistanceToSpawnZone < minDistentranceToSpawnZone)
			{
				minDistentranceToSpawnZone = playerDistanceToSpawnZone;
				closestspawnZone = i;
			}
		}

		// spawn position calculation inside the closest zone
		float halfZoneRadius = _spawnZones[closestspawnZone].spawnRadius / 2f;
		// The offset is drawn in a square of side spawnRadius centred on the zone, e.g. radius 10
		// gives x and z in -5 to 5.
		float xRand = UnityEngine.Random.Range(-halfZoneRadius, halfZoneRadius);
		float zRand = UnityEngine.Random.Range(-halfZoneRadius, halfZoneRadius);
		Vector3 spawnPoint = _spawnZones[closestspawnZone].transform.position;
		
		spawnPoint.x += xRand;
		spawnPoint.z += zRand;

		if (!_onGround)
		{
			return spawnPoint;
		}

		// check for ground
		RaycastHit hitInfo;
		// Casts down from 100 units above the point against the Default layer to place the spawn
		// on the ground.
		bool raycastHit = Physics.Raycast(spawnPoint + Vector3.up * 100f, -Vector3.up, out hitInfo, float.MaxValue, 1 << LayerMask.NameToLayer("Default"));
		if (!raycastHit)
		{
			// No hit, should not happen
			Debug.LogWarning("Zombie Spawn Point not found with position: " + spawnPoint);
		}
		return hitInfo.point;	
	}

	/***************/
	
	// Pick one zone and spawn the zombie on a random point on that zone
	private Vector3 GetSpawnPosition(ref SpawnZone[] _spawnZones, bool _onGround, bool _checkIfPlayerIsInZone)
	{
		// A random zone is the start point; if the player is inside it, the search moves forward
		// and wraps, e.g. with 3 zones, start 2 and the player in zone 2, zone 0 is tested next.
		int spawnZoneIdx = UnityEngine.Random.Range(0, _spawnZones.Length);
		
		// Skip the zones the player is currently inside
		if (_checkIfPlayerIsInZone)
		{
			bool checknext = true;
			Vector3 playerPosition = this.vehicleTransform.position;
	
			
			while (checknext)
			{
				// Is zombie inside spawn zone sphere?
				Vector3 positionSpawnZone = _spawnZones[spawnZoneIdx].transform.position;
				float radiusSpawnZone = _spawnZones[spawnZoneIdx].spawnRadius;
				
				// The loop ends only when it finds a zone whose sphere does not contain the
				// vehicle position.
				checknext = (positionSpawnZone - playerPosition).sqrMagnitude < radiusSpawnZone * radiusSpawnZone; // sqrMagnitude avoids computing Sqrt
				if (checknext)
				{
					spawnZoneIdx++;
					spawnZoneIdx = spawnZoneIdx >= _spawnZones.Length ? 0 : spawnZoneIdx; 
				}

			}	
		}
		
		// Get a random spawn point inside the zone radius
		float halfZoneRadius = _spawnZones[spawnZoneIdx].spawnRadius / 2f;
		float xRand = UnityEngine.Random.Range(-halfZoneRadius, halfZoneRadius);
		float zRand = UnityEngine.Random.Range(-halfZoneRadius, halfZoneRadius);
		Vector3 spawnPoint = _spawnZones[spawnZoneIdx].transform.position;
		
		spawnPoint.x += xRand;
		spawnPoint.z += zRand;

		if (!_onGround)
		{
			return spawnPoint;
		}

		// check for ground
		RaycastHit hitInfo;
		bool raycastHit = Physics.Raycast(spawnPoint + Vector3.up * 100f, -Vector3.up, out hitInfo, float.MaxValue, 1 << LayerMask.NameToLayer("Default"));
		if (!raycastHit)
		{
			// No hit, should not happen
			Debug.LogWarning("Zombie Spawn Point not found with position: " + spawnPoint);
		}
		return hitInfo.point;
	}
	
	/***************/
	
	private Vector3 GetItemSpawnPosition(ref ItemSpawnZone[] _spawnZones, out int _spawnZoneToInstantiate)
	{
		// find an available spawn zone
		_spawnZoneToInstantiate = -1;
		// The scan starts at a random index and wraps by modulo, e.g. 4 zones with start 2 check
		// 2, 3, 0, 1, so items don't favour the first zones.
		int firstZoneIdx = UnityEngine.Random.Range(0, _spawnZones.Length);
		for (int i = 0; i < _spawnZones.Length; ++i)
		{
			int spawnZoneIdx = (firstZoneIdx + i) % _spawnZones.Length;
			if (_spawnZones[spawnZoneIdx].itemType == PickableItem.ItemType.None)
			{
				_spawnZoneToInstantiate = spawnZoneIdx;
				break;
			}
		}
		
		// there's an available spawn zone
		if (_spawnZoneToInstantiate != -1)
		{					
			// get a random spawn point inside the zone radius
			float halfZoneRadius = _spawnZones[_spawnZoneToInstantiate].spawnZone.spawnRadius;
			float xRand = UnityEngine.Random.Range(-halfZoneRadius, halfZoneRadius);
			float zRand = UnityEngine.Random.Range(-halfZoneRadius, halfZoneRadius);
					
			Vector3 spawnPoint = _spawnZones[_spawnZoneToInstantiate].spawnZone.transform.position + new Vector3(xRand, 0f, zRand);
			
			// check for ground
			RaycastHit hitInfo;
			bool raycastHit = Physics.Raycast(spawnPoint + Vector3.up * 1000f, -Vector3.up, out hitInfo, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Default"));
			if(!raycastHit)
			{
				// No hit, should not happen
				Debug.LogWarning("Item Spawn Point not found with position: " + spawnPoint);
			}
			return hitInfo.point;
		}
		// Returned with _spawnZoneToInstantiate left at -1 when every zone is taken; callers check
		// the index, not the vector.
		return Vector3.zero;
	}
	
	/***************/
	
	private void UpdateKilledZombies()
	{
		int killedZombiesThisFrame = 0;
		// Walks backwards so RemoveAt does not shift entries still to be visited.
		for (int i = attackingZombies.Count - 1; i >= 0; --i)
		{
			// check if the zombie is killed and remove it from the list
			if (attackingZombies[i].isDead())
			{
				attackingZombies.RemoveAt(i);
				++killedZombiesThisFrame;
			}
		}
		// The total is reset to zero by OnPlayEnter and drives item drops in OnPlayUpdate.
		killedZombies += killedZombiesThisFrame;
	}
	
	/***************/
	
	private int GetActiveZombies(string _zombieTypeName)
	{
		int activeZombies = 0;
		Zombie[] zombiesOfAType = null;
		if(zombies.TryGetValue(_zombieTypeName, out zombiesOfAType))
		{
			for (int i = 0; i < zombiesOfAType.Length; ++i)
			{
				// The pool's active flag is the only record of which zombies are in use.
				if (zombiesOfAType[i].gameObject.active)
				{
					activeZombies++;
				}
			}			
		}
		return activeZombies;
	}

	/***************/
	
	private Zombie GetAvailableZombie(string _zombieTypeName)
	{
		Zombie[] zombiesOfAType = null;
		if(zombies.TryGetValue(_zombieTypeName, out zombiesOfAType))
		{
			int zIdx = -1;
			// The loop does not break, so if a name appears more than once the last index is used
			// for the burst cap.
			for(int i = 0; i < arenaConfig.zombies.Count; ++i)
			{
				if(arenaConfig.zombies[i].name == _zombieTypeName)
				{
					zIdx = i;
				}
			}
			// A zombie is handed out only while the active count of its type is below the current
			// burst's maxZombieTroops for that index.
			if (zIdx != -1 && GetActiveZombies(_zombieTypeName) < arenaConfig.bursts[currentZombieBurst].maxZombieTroops[zIdx])
			{
			
				for (int i = 0; i < zombiesOfAType.Length; ++i)
				{
					// first available zombie
					if (!zombiesOfAType[i].gameObject.active)
					{					
						return zombiesOfAType[i];
					}
				}
			}
		}
		// no available zombie
		return null;
	}
	
	/***************/
	
	private int GetAttackingZombieCountOfType(string zombieName)
	{
		int zombieCount = 0;
		for (int i = 0; i < attackingZombies.Count; ++i)
		{
			// Matches the name set on the instance in Awake, e.g. "Zombie Boss" in OnPlayUpdate.
			if (attackingZombies[i].name == zombieName)
			{
				zombieCount++;
			}
		}
		return zombieCount;
	}
	
	/***************/
	
	private void LoadZombieBurst(int _burstIndex)
	{
		// Clearing the list drops zombies left from a previous burst or a revive, so kill counting
		// starts fresh.
		attackingZombies.Clear();
		for(int i = 0; i < arenaConfig.zombies.Count; ++i)
		{
			// Any pending count from before is discarded; each troop that finds no free zombie
			// adds one back, e.g. 5 troops with a cap of 3 leave 2 pending.
			arenaConfig.pendingTroops[i] = 0;
			if(arenaConfig.bursts[_burstIndex].zombieTroops[i] > 0 && !finalJuego)
			{
				for(int j = arenaConfig.bursts[_burstIndex].zombieTroops[i]; j > 0; --j)
				{
					Zombie zombieInstance = GetAvailableZombie(arenaConfig.zombies[i].name);
					// A null instance fails the cast, so a missing zombie takes the non-boss path
					// for its position, which is then unused.
					bool isBoss = (zombieInstance as ZombieBoss) != null;
					Vector3 initialPosition = Vector3.zero;
					if (isBoss)
					{
						// Bosses appear in the zone nearest the vehicle; other troops appear in a
						// random zone not containing the player.
						initialPosition = GetClosestSpawnPosition(ref zombiesSpawnZones, true);
					}
					else
					{
						initialPosition = GetSpawnPosition(ref zombiesSpawnZones, true, true);
					}
					if (zombieInstance != null)
					{
						zombieInstance.SetType(arenaConfig.zombies[i].name);
						zombieInstance.dificultyModifier = arenaConfig.bursts[_burstIndex].dificultyModifier * repeatWaveDifficultyMultiplier;
						zombieInstance.transform.position = initialPosition;
						// reset rotation
						zombieInstance.transform.rotation = Quaternion.identity;
						zombieInstance.gameObject.SetActiveRecursively(true);
						attackingZombies.Add(zombieInstance);
					}
					else
					{
						arenaConfig.pendingTroops[i]++;
					}
				}
			}
		}		
	}

	/***************/
	
	private GameObject GetAvailableItem(string _itemName)
	{
		GameObject[] itemsOfAType = null;
		// An unknown item name returns null, as does a pool with every copy already active.
		if(items.TryGetValue(_itemName, out itemsOfAType))
		{
			for (int i = 0; i < itemsOfAType.Length; ++i)
			{
				if (!itemsOfAType[i].gameObject.active)
				{					
					return itemsOfAType[i];
				}
			}
		}
		// no available item
		return null;
	}	
	
	/***************/
	
	public void SpawnCoinsItemAt (Vector3 _position)
	{
		// Coin pickups are not spawned once all items are unlocked.
		if (!Blackboard.Instance.AreAllItemsUnlocked())
		{
		    GameObject itemGo = GetAvailableItem("Coins Item");
			if (itemGo != null)
			{
				itemGo.GetComponent<PickableItem>().SpawnAt(_position);
			}
		}
	}
	
	/***************/
	
	private void CastEndBurstItems()
	{
		// health
		bool healthItemSpawned = IsPickableItemAlive(PickableItem.ItemType.Health);
		// A health item is placed only when no zone currently holds one, and the same check
		// applies to ammunition below.
		if (!healthItemSpawned)
		{
		    int itemSpawnZone;
			Vector3 itemSpawnPoint = GetItemSpawnPosition(ref itemsSpawnZones, out itemSpawnZone);
			if (itemSpawnZone != -1)
			{
			    GameObject itemGo = GetAvailableItem("Health Item");
				if (itemGo != null)
				{					
					PickableItem tmpItem = itemGo.GetComponent<PickableItem>();
					tmpItem.setCurrentSpawnZone(itemsSpawnZones[itemSpawnZone]);
					tmpItem.SpawnAt(itemSpawnPoint);
				}
			}
		}
		
		// ammunition
		bool ammunitionItemSpawned = IsPickableItemAlive(PickableItem.ItemType.Ammunition);
		if (!ammunitionItemSpawned)
		{
		    int itemSpawnZone;
			Vector3 itemSpawnPoint = GetItemSpawnPosition(ref itemsSpawnZones, out itemSpawnZone);
			if (itemSpawnZone != -1)
			{
			    GameObject itemGo = GetAvailableItem("Ammunition Item");
				if (itemGo != null)
				{
					PickableItem tmpItem = itemGo.GetComponent<PickableItem>();
					tmpItem.setCurrentSpawnZone(itemsSpawnZones[itemSpawnZone]);
					tmpItem.SpawnAt(itemSpawnPoint);
				}
			}
		}
		
		
		// The first-coins bonus is marked as used and saved before it is placed, so it is granted
		// once per save.
		if (!Blackboard.Instance.GetFirstCoinsConsumed())
		{
			Blackboard.Instance.SetFirstCoinsConsumed();
			Blackboard.Instance.SaveGame();
			
			float localDistance = 50f;
			bool checkifcollision = true;
			RaycastHit raycastHit;
			bool hit;
			// Tries points straight ahead at 50, 45, 40, 35, 30, 25 and 20 units, which is seven
			// attempts, before falling back to a spawn zone.
			Vector3 endPosition = vehicleTransform.position + vehicle.transform.forward.normalized * localDistance;
			
			while(checkifcollision && localDistance >= 20f)
			{
				hit = Physics.Raycast(endPosition + Vector3.up * 1000f, -Vector3.up, out raycastHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Default"));
				endPosition.y = raycastHit.point.y;
				
				if(hit)
				{
					// not spawning behind
					checkifcollision = !(endPosition.y > vehicleTransform.position.y - 2.5f && endPosition.y < vehicleTransform.position.y + 4f);
					if (!checkifcollision)
					{
						// not spawning behind walls, but under chairs that the player can kill
						// because of the len of hte vector, we can do 2 different checks
						Vector3 A = vehicleTransform.position + Vector3.up * 3.5f;
						Vector3 B = endPosition + Vector3.up * 3.5f;
						
						checkifcollision = Physics.Raycast(A, (B-A).normalized, out raycastHit, (B-A).magnitude, 1 << LayerMask.NameToLayer("Default"));
					}
				}
				
				if(checkifcollision)
				{
					localDistance -= 5f;
					endPosition = vehicleTransform.position + vehicle.transform.forward.normalized * localDistance;
				}
			}
			
			if (checkifcollision)
			{
				// not found, spawn in the closest spawn zone
				float distance = float.PositiveInfinity;
				Vector3 spawnZonePosition = Vector3.zero;
				
				foreach(ItemSpawnZone zone in itemsSpawnZones)
				{
					// Finds the item zone nearest a point 5 units in front of the vehicle.
					float currentDistance = ((vehicleTransform.position + vehicle.transform.forward.normalized * 5f) - zone.spawnZone.transform.position).sqrMagnitude;
					if(distance > currentDistance)
					{
						distance = currentDistance;
						spawnZonePosition = zone.spawnZone.transform.position;
					}
				}
				
				Vector3 finalDir = (vehicleTransform.position - spawnZonePosition);
				finalDir.y = 0f;
				finalDir.Normalize();
				
				hit = Physics.Raycast(spawnZonePosition + Vector3.up * 1000f, -Vector3.up, out raycastHit, float.PositiveInfinity, 1 << LayerMask.NameToLayer("Default"));
				if(!hit)
				{
					// No hit, should not happen
					Debug.LogWarning("Item Spawn Point not found with position: " + spawnZonePosition);
				}
				
				// The coins land 12 units from that zone's ground point, moving horizontally
				// toward the vehicle.
				endPosition = raycastHit.point + finalDir * 12f;
			}

			SpawnCoinsItemAt(endPosition);
			ShowFirstCoinsInfo();
			// Update counts this down and destroys the hint when it reaches zero.
			timerFirstCoins = 12f;
		}
		else if (waveSpawnedCoinsItems < 3 && Blackboard.Instance.LuckLaunchPickableCoin(false))
		{
			Vector3 itemSpawnPoint = GetSpawnPosition(ref zombiesSpawnZones, true, true);
			SpawnCoinsItemAt(itemSpawnPoint);
			waveSpawnedCoinsItems++;
		}
		
	}
	
	public void ShowFirstCoinsInfo()
	{
		Utils.SetActiveRecursively(firstCoinsInfo, true);
	}
	
	public void HideFirstCoinsInfo()
	{
		Utils.SetActiveRecursively(firstCoinsInfo, false);
	}
	
	public void DestroyFirstCoinsInfo()
	{
		if (firstCoinsInfo != null)
			GameObject.Destroy( firstCoinsInfo );
		// Nulling the field makes the Update timer check and later calls to this method skip it.
		firstCoinsInfo = null;
	}

	/***************/
	
	private void CastItems(int _numItems)
	{
		// Each call counts as one cast in itemsCastedonBurst whether or not the chance roll
		// succeeds, so each kill threshold gets a single roll.
		for (int i = 0; i < _numItems; ++i)
		{
			// check for item chance
			float chanceForItem = UnityEngine.Random.Range(0f, 1f);
			if (chanceForItem <= arenaConfig.bursts[currentZombieBurst].chanceForItem)
			{
			    int itemSpawnZone;
				Vector3 itemSpawnPoint = GetItemSpawnPosition(ref itemsSpawnZones, out itemSpawnZone);
				
				if (itemSpawnZone != -1)
				{
					GameObject itemGo = null;
					float chanceDiceForHealth = UnityEngine.Random.Range(0f, 1f);
					// A 30% roll gives a health item, otherwise ammunition; if the chosen pool is
					// empty, nothing spawns.
					if (chanceDiceForHealth < 0.3f)
					{
						itemGo = GetAvailableItem("Health Item");
					}
					else
					{
						itemGo = GetAvailableItem("Ammunition Item");
					}
					if (itemGo != null)
					{
						PickableItem tmpItem = itemGo.GetComponent<PickableItem>();
						tmpItem.setCurrentSpawnZone(itemsSpawnZones[itemSpawnZone]);
						tmpItem.SpawnAt(itemSpawnPoint);
					}
				}
			}
			itemsCastedonBurst++;
		}
	}

	/***************/
	
	private bool IsPickableItemAlive(PickableItem.ItemType _item)
	{
		for (int i = 0; i < itemsSpawnZones.Length; ++i)
		{
			// A zone counts as holding an item while its itemType is not None.
			if (itemsSpawnZones[i].itemType == _item)
			{
				return true;
			}
		}
		return false;
	}
	
	/***************/
	
	private Explosive GetAvailableExplosive()
	{
		for (int i = 0; i < barrels.Length; ++i)
		{
			// Barrels in use are active; the first inactive one is reused.
			if (!barrels[i].gameObject.active)
			{
				return barrels[i];
			}
		}
		return null;
	}

	/***************/
	
	private void CastExplosiveBarrels(int _numBarrels)
	{
        Vector3 barrelSpawnPoint;
		for (int i = 0; i < _numBarrels; ++i)
		{
			// Barrels skip the ground raycast and use the zone height, avoiding any zone that
			// contains the player.
			barrelSpawnPoint = GetSpawnPosition(ref barrelsSpawnZones, false, true);
			
			Explosive barrel = GetAvailableExplosive();
			if (barrel != null)
			{
				barrel.transform.position = barrelSpawnPoint;
				barrel.transform.rotation = Quaternion.identity;
				// The barrel is launched toward this arena object's position.
				barrel.ThrowBarrel(transform.position);
			}
		}
	}

	/***************/
	
	// starting state
	private void OnStartEnter()
	{
		arenaHost.GameStart();
		
		Debug.Log("StatsMenu debería de estar activo AHORA");
		
		// show mission
		
		hud.ShowMission();
		
		// Scene data exists when a scenario was loaded at a checkpoint, so the wave resumes from
		// the saved burst.
		if (Blackboard.Instance.CurrentSceneData != null)
		{
			currentZombieBurst = Blackboard.Instance.CurrentSceneData.currentZombieBurst;
			hud.SetNewCurrentWave(currentZombieBurst+1);
		}
		
		stateTimer = 1f;
		vehicle.TurnEngine(true);
		hud.Show();
		
		// The mission is reset only on a fresh start, not when resuming from scene data.
		if (Blackboard.Instance.CurrentSceneData == null && Blackboard.Instance.Mission != null)
			Blackboard.Instance.Mission.ResetMission();
	}

	/***************/
	
	private void OnStartUpdate()
	{
		stateTimer -= Time.deltaTime;
		stateTimer = stateTimer < 0f ? 0f : stateTimer;
		// After one second, a first tutorial play without a controller enters the tutorial;
		// otherwise the first zero frame sets hasShownMessage and later frames wait for the HUD
		// message to close before Play.
		if (stateTimer == 0f)
		{
			if(Blackboard.Instance.GetCurrentGameMode() == GameState.GameMode.Tutorial && Blackboard.Instance.GetNumberOfTutorialPlays() <= 1 && MogaController.Instance == null)
			{
				ChangeState(State.Tutorial);
			}
			else if(hasShownMessage && !hud.IsMessageActive)
			{
				hasShownMessage = false;
				
				hud.HideMission();
				ChangeState(State.Play);
			}
			else if(!hasShownMessage)
			{
				hasShownMessage = true;
			}
		}
	}

	/***************/
	
	private void OnTutorialEnter()
	{
		vehicle.TurnEngine(true);
	}

	/***************/
	
	private void OnPlayEnter()
	{
		// Zero forces the spawn check on the first Play update.
		stateTimer = 0f;
		arenaCrowd.HappyReaction();
		LoadZombieBurst(currentZombieBurst);
		itemsCastedonBurst = 0;
		killedZombies = 0;

		// count active barrels
		int activeBarrels = 0;
		// Barrels left from earlier bursts count toward the minimum, e.g. minBarrels 4 with 1
		// active casts 3.
		for (int i = 0; i < barrels.Length; ++i)
		{
			if (barrels[i].gameObject.active)
			{
				++activeBarrels;
			}
		}

		// repawn missing barrels until min count is reached for this burst
		int barrelsStillToSpawn = arenaConfig.bursts[currentZombieBurst].minBarrels - activeBarrels;
		if (barrelsStillToSpawn > 0)
		{
			CastExplosiveBarrels(barrelsStillToSpawn);
		}
		
		singleZombieTimer = UnityEngine.Random.Range(0.5f, 3.5f);
	}

	/***************/
	
	private void OnPlayUpdate()
	{
		
		stateTimer -= Time.deltaTime;
		stateTimer = stateTimer < 0f ? 0f : stateTimer;
		if (stateTimer == 0f) // check status each 0.25 seconds
		{
			stateTimer = 0.25f;
			UpdateKilledZombies();
			
			// check for active zombies
			bool hasKilledAllZombies = true;
			// if a boss zombie is spawned or pending, keep the wave going until it dies
			bool isBossFightReady = arenaConfig.bursts[currentZombieBurst].isEndlessWave && (GetAttackingZombieCountOfType("Zombie Boss") > 0 || arenaConfig.GetPendingZombiesOfType("Zombie Boss") > 0);
			
			if (isBossFightReady || arenaConfig.RemainingZombies() > 0)
			{
				for(int i = 0; i < arenaConfig.zombies.Count; ++i)
				{
					bool zombieTypeAvailability = arenaConfig.bursts[currentZombieBurst].HasZombiesOfType(i);
					
					bool isNonBossInBurst = zombieTypeAvailability && arenaConfig.zombies[i].name != "Zombie Boss";
					
					// Types present in the burst, except the boss, or types still owed pending
					// troops, get one zombie per check if the cap allows.
					if(isNonBossInBurst || arenaConfig.pendingTroops[i] > 0)
					{
						Zombie zombieInstance = GetAvailableZombie(arenaConfig.zombies[i].name);
						if (zombieInstance != null)
						{
							// Actualizamos dificultad
							zombieInstance.dificultyModifier = arenaConfig.bursts[currentZombieBurst].dificultyModifier * repeatWaveDifficultyMultiplier;
							arenaConfig.pendingTroops[i]--;
							// Clamped at zero because ordinary types with nothing pending still
							// spawn and decrement here.
							arenaConfig.pendingTroops[i] = arenaConfig.pendingTroops[i] < 0 ? 0 : arenaConfig.pendingTroops[i];
							Vector3 zombiePosition = GetSpawnPosition(ref zombiesSpawnZones, true, true);
							zombieInstance.transform.position = zombiePosition;
							// reset rotation
							zombieInstance.transform.rotation = Quaternion.identity;
							zombieInstance.gameObject.SetActiveRecursively(true);
							attackingZombies.Add(zombieInstance);
						}
					}
				}
				hasKilledAllZombies = false;
			}
			else
			// could not spawn all troops, have to check for all already spawned zombies to be killed
			{
				// Only reached once no zombies remain to spawn; any living attacker keeps the wave
				// going.
				for (int i = 0; i < attackingZombies.Count; ++i)
				{
					if (attackingZombies[i].isDead())
					{
						continue;
					}
					hasKilledAllZombies = false;
				}
			}

			// if so, change state
			if (hasKilledAllZombies)
			{
				ChangeState(State.Intermission);
			}
			else
			// did not kill all zombies
			{
				// spawn missing barrels
				if (arenaConfig.bursts[currentZombieBurst].refillMinBarrels)
				{
				    // count active barrels
					int activeBarrels = 0;
					for (int i = 0; i < barrels.Length; ++i)
					{
						if (barrels[i].gameObject.active)
						{
							++activeBarrels;
						}
					}

    				// repawn missing barrels until min count is reached for this burst
					int barrelsStillToSpawn = arenaConfig.bursts[currentZombieBurst].minBarrels - activeBarrels;
					if (barrelsStillToSpawn > 0)
					{
						CastExplosiveBarrels(barrelsStillToSpawn);
					}
				}
				
				// spawn random items
				if (arenaConfig.bursts[currentZombieBurst].allowItems)
				{
					// Integer division gives the number of kill thresholds reached, e.g. 12 kills
					// with 5 per item gives 2; with one cast so far, one more is cast.
					if (killedZombies / arenaConfig.bursts[currentZombieBurst].killedZombiesForItem > itemsCastedonBurst)
					{
						CastItems(1);
					}
				}
				
				// spawn ammunition pick up item
				if (arenaConfig.bursts[currentZombieBurst].refillAmmunition)
				{
					// check ammunition and if there's not one casted yet
					if ((vehicle.GetCurrentAmmo() <= 0f) && !IsPickableItemAlive(PickableItem.ItemType.Ammunition))
					{
					    int itemSpawnZone;
						Vector3 itemSpawnPoint = GetItemSpawnPosition(ref itemsSpawnZones, out itemSpawnZone);
						if (itemSpawnZone != -1)
						{
						    GameObject itemGo = GetAvailableItem("Ammunition Item");
							if (itemGo != null)
							{
								PickableItem tmpItem = itemGo.GetComponent<PickableItem>();
								tmpItem.setCurrentSpawnZone(itemsSpawnZones[itemSpawnZone]);
								tmpItem.SpawnAt(itemSpawnPoint);
							}
						}
					}
				}
			}
		}

		spreadMobTimer -= Time.deltaTime;
		spreadMobTimer = spreadMobTimer < 0f ? 0f : spreadMobTimer;
		if (spreadMobTimer == 0f) // check status each 1 second
		{
			spreadMobTimer = 1f;
			int numSpawnedZombies = 0;
			ZombieMinion zombieFlokMate = null;
			// The first running minion is the reference; later minions within 20 units of it are
			// counted, and minions before the reference are skipped.
			for (int i = 0; i < attackingZombies.Count; ++i)
			{
				ZombieMinion zombieMinionCast = attackingZombies[i] as ZombieMinion;
				if (zombieMinionCast != null)
				{
					if (zombieFlokMate == null && zombieMinionCast.runs)
					{
						zombieFlokMate = zombieMinionCast;
					}
					else if (zombieFlokMate != null)
					{
						Vector3 delta = zombieFlokMate.transform.position - zombieMinionCast.transform.position;
						float sqDist = delta.sqrMagnitude;
						if (sqDist < 20f * 20f)
						{
							numSpawnedZombies++;
						}
					}
				}						
			}
			
			// Triggers when the count reaches two thirds of the attackers, e.g. 9 attackers need 6
			// nearby.
			if (numSpawnedZombies >= attackingZombies.Count / 1.5f)
			{
				spreadMobTimer = 2f;
				// Truncates 40 to 70% of the attackers, e.g. 0.5 of 9 gives 4, stepping by 1 or 2
				// since the integer Range excludes its upper bound.
				int halfOfLivingZombies = (int)(UnityEngine.Random.Range(0.4f, 0.7f) * attackingZombies.Count);
				
				int spreadGroupMembers = UnityEngine.Random.Range(1, 3);
				for (int i = 0; i < halfOfLivingZombies; i += spreadGroupMembers)
				{
					// Visits list indices from zero, so the zombies sent are the earliest in the
					// list; non-minions at those indices are skipped.
					ZombieMinion zombieMinionCast = attackingZombies[i] as ZombieMinion;
					if (zombieMinionCast != null)
					{
						Vector3 ambushPoint = ambushPoints[UnityEngine.Random.Range(0, ambushPoints.Length)].position;
						zombieMinionCast.MoveTo(ambushPoint);
					}
				}
			}
		}

		// play single zombie sounds
		singleZombieTimer -= Time.deltaTime;
		singleZombieTimer = singleZombieTimer < 0f ? 0f : singleZombieTimer;
		if (singleZombieTimer == 0f && singleZombieSounds.Length > 0)
		{
			// play sound
			int zombieSoundIdx = UnityEngine.Random.Range(0, singleZombieSounds.Length);
			SoundManager.Instance.Play2DSound(singleZombieSounds[zombieSoundIdx]);
			
			// reset timer
			singleZombieTimer = UnityEngine.Random.Range(0.5f, 3.5f);
		}

		// player vehicle reaches some death situation
		if (vehicle.Health <= 0f)
		{
			if (Blackboard.Instance.GetCurrentGameMode() != GameState.GameMode.Tutorial)
			{
				ChangeState(State.Revive);
			}
			else
			{
				ChangeState(State.End);
			}
		}
		
		// check ammunition to tune ammunition hud 
		if (vehicle.GetCurrentAmmo() <= 0f)
		{
			hud.EnableAmmoWarning(true);
		}
		else
		{
			hud.EnableAmmoWarning(false);
		}
		
		// disable new wave particles
		if (!newWaveParticlesDisabled)
		{
			int finishedParticles = 0;
			for(int i = 0; i < newWaveParticles.Length; ++i)
			{
				ParticleSystem wavePs = newWaveParticles[i];
				// Each finished system is switched off; the flag is set only when all have
				// finished in the same pass.
				if (!wavePs.isPlaying)
				{
					wavePs.gameObject.SetActiveRecursively(false);
					finishedParticles++;
				}
			}
			
			if (finishedParticles == newWaveParticles.Length)
			{
				newWaveParticlesDisabled = true;
			}
		}
		
		if (dynamicObjects != null)
		{	
			dynamicTimer -= Time.deltaTime;
			// The objects blink during the last three seconds before they toggle.
			if (dynamicTimer < 3 && dynamicTimer > 0)
			{
				BlinkingState(true);
			}
			if (dynamicTimer <= 0)
			{
				BlinkingState(false);
				// The next toggle comes after 70 to 130% of the base time, e.g. 15 s gives 10.5 to
				// 19.5 s.
				dynamicTimer = dynamicObjectsBaseActivationTime * UnityEngine.Random.Range(0.7f, 1.3f);
				if (dynamicObjectsEnabled)
				{
					DynamicObjectsConfigurator(false);
				}
				else
				{
					DynamicObjectsConfigurator(true);
				}
			}
		}
		
	}

	/***************/
	
	private void OnIntermissionEnter()
	{
		arenaCrowd.HappyReaction();
		hud.ShowMessage("HUD_WAVE_COMPLETED", 2f);
		hud.ShowWhiteFade();
		hud.ShowMission();
		arenaHost.BurstCompleted();
		EnableNewWaveParticles();
		
		// Both the HUD and the mission see the new, one-based wave number after the increment.
		currentZombieBurst++;
		hud.SetNewCurrentWave(currentZombieBurst+1);
		
		if (Blackboard.Instance.Mission != null)
			Blackboard.Instance.Mission.ThreatReachWave(currentZombieBurst);
		
		// Fin del juego // STATS
		if (currentZombieBurst >= arenaConfig.bursts.Length)
		{
			
			// desactivamos el boton de pausa
			hud.pauseButton.gameObject.SetActive(false);
			missionProgress.SetActive(false);
			joysticks.gameObject.SetActiveRecursively(false);
			finalJuego = true;
			
			// Activamos el PopUp del Final del Juego!
			popUpFinal.SetActive(true);
			
			// Paramos el Juego
			Time.timeScale = 0f;
			
			Blackboard.Instance.ResetScore();
			
			int MonedasJugadorSegunScore = (int)(hitTracker.TotalScore * 0.012f);
			Blackboard.Instance.IncreaseCoinsCount(MonedasJugadorSegunScore);
			//Dar pasta extra por huevos :D
			Blackboard.Instance.IncreaseCoinsCount(5000);
			
			Debug.Log("FINISH CHAMPIONS");
		}
		
		
		// The break lasts 7 seconds before OnIntermissionUpdate starts the next wave.
		stateTimer = 7f;
		CastEndBurstItems();
		
		/************************************/
		Blackboard.Instance.SetMaxCheckpoint(currentZombieBurst);
		// When the checkpoint for the new burst belongs to another scenario, that scenario is
		// loaded with the score and burst, which OnStartEnter reads back.
		LevelId scenarioCheckPoint = Checkpoint.GetScenarioCheckPoint(currentZombieBurst);
		if (Blackboard.Instance.CurrentScenario != LevelId.None && Blackboard.Instance.CurrentScenario != scenarioCheckPoint)
			StartCoroutine(Blackboard.Instance.LoadScenario(scenarioCheckPoint, createSceneData()));
	}
	
	private Blackboard.SceneData createSceneData()
	{
		Blackboard.SceneData threatData = new Blackboard.SceneData();
		
		// Only the score and the next burst index are carried into the loaded scenario.
		threatData.score = hud.TargetScoreInt;
		threatData.currentZombieBurst = currentZombieBurst;
	
		return threatData;
	}
	
	/***************/
	
	private void OnIntermissionUpdate()
	{
		stateTimer -= Time.deltaTime;
		stateTimer = stateTimer < 0f ? 0f : stateTimer;
		if (stateTimer == 0f)
		{
			hud.HideMission();
			arenaCrowd.HappyReaction(); // necesary for the origin mission
			hud.ShowMessage("HUD_NEW_WAVE", 2f);
			arenaHost.ZombieBurst();
			EnableNewWaveParticles();
			
			// Entering Play loads the now-incremented burst through OnPlayEnter.
			ChangeState(State.Play);
		}
	}

	/***************/
	
	private bool reviveAlreadyShown;

	private void OnReviveEnter()
	{
		hud.Hide();
		stateTimer = 1f;
		reviveAlreadyShown = false;
		// The wait is 1 second, or 3 seconds when the vehicle still has to explode here.
		if (!vehicle.isExploded())
		{
			stateTimer += 2f;
			vehicle.Explode();
		}
	}

	/***************/
	
	private void OnReviveUpdate()
	{
		stateTimer -= Time.deltaTime;
		stateTimer = stateTimer < 0f ? 0f : stateTimer;
		// The menu is shown once; Hud events then call OnRevivalWanted or OnRevivalRejected.
		if (stateTimer == 0f && !reviveAlreadyShown)
		{
			hud.ShowReviveMenu();
			reviveAlreadyShown = true;
		}
	}
	
	/***************/
	
	private void OnReviveWaitEnter()
	{
		// A four-second grace period after reviving before zombies return.
		stateTimer = 4f;
	}

	/***************/
	
	private void OnReviveWaitUpdate()
	{
		stateTimer -= Time.deltaTime;
		stateTimer = stateTimer < 0f ? 0f : stateTimer;
		if (stateTimer == 0f)
		{
			hud.HideMission();
			ChangeState(State.Play);
		}
	}
	
	/***************/
	
	public void OnRevivalWanted ()
	{
		hud.Show();
		hud.topFrame.SetActive(true);
		
		vehicle.Revive();
		vehicle.transform.position = vehicleSpawnPoint.position;
		// reset rotation
		vehicle.transform.rotation = vehicleSpawnPoint.rotation;
		vehicle.TurnEngine(true);
		
		// Each attacker takes maximum damage with rewards disabled, so clearing them on revive
		// gives no score or drops.
		foreach (Zombie zombieAttacker in attackingZombies)
		{
			zombieAttacker.DisableReward();
			zombieAttacker.DoDamage(float.MaxValue, zombieAttacker.transform.position, true, false, Data.Id.None, false); // no merge triggered damage for the players revive
		}
		
		arenaCrowd.HappyReaction();
		hud.ShowMessage("HUD_PLAYER_RESPAWN", 2f);
		hud.ShowMission();
		arenaHost.ZombieBurst();
		EnableNewWaveParticles();
		// ReviveWait then returns to Play, whose enter handler reloads the current burst and
		// clears the old attacker list.
		ChangeState(State.ReviveWait);
	}

	/***************/
	
	private void OnRevivalRejected()
	{
		ChangeState(State.End);
	}
	
	/***************/
	
	private void OnEndEnter()
	{
		hud.joystickLeft.gameObject.SetActive(false);
		hud.joystickRight.gameObject.SetActive(false);
		arenaHost.GameOver();
		// A public static flag that other classes can poll to see that the match is over.
		flagGameOver = true; // Tell all the classes the game is over. D:
		missionProgress.SetActive(false);
		mision2.SetActive(true);
		mision2.GetComponentInChildren<Animator>().Play("GameOverMissionAni");
		
		hud.topFrame.gameObject.SetActive(false);
		
		scorePrueba.text = hitTracker.TotalScore.ToString();
		scorePrueba.ForceUpdateMesh(scorePrueba.meshFilter.mesh);		
		Debug.Log("SABEIS QUE LA PUNTUACION ES:!" + scorePrueba.text);

		scoreZombiesPrueba.text = hitTracker.TotalZombiesKilled.ToString();
		scoreZombiesPrueba.ForceUpdateMesh(scoreZombiesPrueba.meshFilter.mesh);
		
		
		// Uses the same 0.012 coins-per-point ratio as the final-wave reward; this value is only
		// displayed here.
		int MonedasJugadorSegunScore = (int)(hitTracker.TotalScore * 0.012f);// Ratio monedas.
		scoreMoneyPrueba.text = MonedasJugadorSegunScore.ToString();
		scoreMoneyPrueba.ForceUpdateMesh(scoreMoneyPrueba.meshFilter.mesh);
		
		// Hacemos que no aparezcan las misiones en el tutorial
		if (Blackboard.Instance.GetCurrentGameMode() == GameState.GameMode.Tutorial)
		{
			GameObject.Find("FondoMisionesGameOver").SetActive(false);
			desactivoPanel = 1;
		}

		
		stateTimer = 0f;
		statsAlreadyShown = false;
		
		Debug.Log("Bool vehicle is exploded: " + vehicle.isExploded());
		
		// If the vehicle has not exploded yet, time is frozen and a 2-second wait on real time is
		// added before the menus.
		if (!vehicle.isExploded())
		{
			stateTimer += 2f;
			Debug.Log("Paramos el tiempo timeScale.");
			Time.timeScale = 0f;
			vehicle.Explode(); // El coche peta
		}
		
	}
	
	/***************/
	
	private void OnEndChest()
	{
		// Runs the same end-screen setup as OnEndEnter, but without the tutorial panel handling or
		// the mission animation.
		hud.joystickLeft.gameObject.SetActive(false);
		hud.joystickRight.gameObject.SetActive(false);
		hud.Hide();
		arenaHost.GameOver();
		flagGameOver = true; // Tell all the classes the game is over. D:
		missionProgress.SetActive(false);
		mision2.SetActive(true);

		hud.topFrame.gameObject.SetActive(false);
		
		scorePrueba.text = hitTracker.TotalScore.ToString();
		scorePrueba.ForceUpdateMesh(scorePrueba.meshFilter.mesh);		
		Debug.Log("SABEIS QUE LA PUNTUACION ES:!" + scorePrueba.text);
		
		scoreZombiesPrueba.text = hitTracker.TotalZombiesKilled.ToString();
		scoreZombiesPrueba.ForceUpdateMesh(scoreZombiesPrueba.meshFilter.mesh);
		
		int MonedasJugadorSegunScore = (int)(hitTracker.TotalScore * 0.012f);// Ratio monedas.
		scoreMoneyPrueba.text = MonedasJugadorSegunScore.ToString();
		scoreMoneyPrueba.ForceUpdateMesh(scoreMoneyPrueba.meshFilter.mesh);

		stateTimer = 0f;
		statsAlreadyShown = false;
		
		if (!vehicle.isExploded())
		{
			stateTimer += 2f;
			Debug.Log("Paramos el tiempo timeScale.");
			Time.timeScale = 0f;
			vehicle.Explode(); // El coche peta
		}
		
	}
	
	/***************/
	
	private bool statsAlreadyShown;
	
	private void OnEndUpdate()
	{
		// Time is stopped while the car explodes, so the wait runs on real time.
		stateTimer -= Time.unscaledDeltaTime;
		stateTimer = stateTimer < 0f ? 0f : stateTimer;
		if (stateTimer == 0f && !hud.IsShowingUnlockMenu())
		{
			hud.Hide();
			// Disable zombies AI
			foreach (Zombie zombieAttacker in attackingZombies)
			{
				zombieAttacker.enabled = false;
			}
			
			// One unlock menu opens each time the HUD is free of one; the stats appear once, after
			// the last unlock.
			if (itemsToUnlock.Count > 0 && unlockedItemIndex < itemsToUnlock.Count)
			{
				hud.ShowItemUnlockMenu(itemsToUnlock[unlockedItemIndex]);
				unlockedItemIndex++;
			}
			else if(!statsAlreadyShown)
			{
				arenaCrowd.HappyReaction();
				hud.ShowLevelStats();
				statsAlreadyShown = true;
			}

		}
	}
	
	/***************/
	
	private void EnableNewWaveParticles()
	{
		// Clearing the flag makes OnPlayUpdate poll these systems and switch each off once it
		// stops.
		newWaveParticlesDisabled = false;
		foreach (ParticleSystem wavePs in newWaveParticles)
		{
			wavePs.gameObject.SetActiveRecursively(true);
			wavePs.Play();
		}
	}
	
	/***************/
	
	public void AddToUnlockItemList(Data.Id itemId)
	{
		// Items are queued here and shown by OnEndUpdate after the match.
		itemsToUnlock.Add(itemId);
	}
			
	void DynamicObjectsConfigurator(bool _enableDynamic) {
		
		// Flips the flag read by OnPlayUpdate so the next timer expiry toggles back.
		dynamicObjectsEnabled = _enableDynamic;
		foreach (GameObject dynamicObject in dynamicObjects)
		{
			SoundManager.Instance.Play3DSound(dynamicObject.GetComponent<AudioSource>().clip, dynamicObject.GetComponent<AudioSource>());
			if (_enableDynamic)
			{
				dynamicObject.GetComponent<Animation>().Play("Enable");
			}
			else
			{
				dynamicObject.GetComponent<Animation>().Play("Disable");
			}
		}
		
		foreach (Zombie zombie in attackingZombies)
		{
			UnityEngine.AI.NavMeshAgent navAgent = zombie.GetComponent<UnityEngine.AI.NavMeshAgent>();
			if (_enableDynamic)
			{	
				// Enabling clears the "Dynamic" area bit from each attacker's walkable mask;
				// disabling sets it, since (mask & ~bit) | bit equals mask | bit.
				navAgent.walkableMask &= ~( 1 << UnityEngine.AI.NavMesh.GetNavMeshLayerFromName("Dynamic"));
			}
			else
			{
				navAgent.walkableMask = (navAgent.walkableMask & ~( 1 << UnityEngine.AI.NavMesh.GetNavMeshLayerFromName("Dynamic"))) | ( 1 << UnityEngine.AI.NavMesh.GetNavMeshLayerFromName("Dynamic"));
			}
				
		}
	}
	
	
	void BlinkingState(bool _enable)
	{
		foreach (GameObject dynamicObject in dynamicObjects)
		{
			ScalePulseAnim[] pulseAnims = dynamicObject.GetComponentsInChildren<ScalePulseAnim>(true);
			// Switches on or off the first ScalePulseAnim object found under each dynamic object,
			// inactive ones included.
			pulseAnims[0].gameObject.active = _enable;
		}
	}
	
	/***************/
	
}
