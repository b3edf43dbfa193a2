/*
 * The Instance getter creates the object lazily, and Awake then loads GameState through
 * DataSerializer or builds a new one, adds Store and GameCenter, and loads the saved language.
 * Most accessors read or write gameState in memory only; SaveGame writes it. Only store purchases
 * save on their own, and the checkpoint lives apart in PlayerPrefs. Store events reach the public
 * events through handlers subscribed in OnEnable. Scene loads set CurrentScenario and
 * CurrentSceneData before handing the scene name to SceneLoader.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Persistent singleton that holds the saved GameState and the data that travels between scenes.
/// It is created on first use, survives scene loads, hosts the Store and GameCenter components
/// and loads the scenes.
/// </summary>
public class Blackboard : MonoBehaviour
{
	/// <summary>
	/// This is a float constant, so an int level compared with it is promoted to float.
	/// </summary>
	public const float MAX_ITEM_LEVEL = 5;

	public const string ACHIEVEMENT_COMPLETE_5_MISSIONS = "achievement_complete_5_missions";
	public const string ACHIEVEMENT_COMPLETE_10_MISSIONS = "achievement_complete_10_missions";
	public const string ACHIEVEMENT_COMPLETE_100_MISSIONS = "achievement_complete_100_missions";
	public const string ACHIEVEMENT_COMPLETE_1000_MISSIONS = "achievement_complete_1000_missions";
	public const string ACHIEVEMENT_COMPLETE_10000_MISSIONS = "achievement_complete_10000_missions";

	public const string LEADERBOARD_ID = "leaderboard_high_score";

	/// <summary>
	/// Store ids end with the credits they give, after a 33-character prefix, as
	/// Store.PurchaseProduct reads them. The last one is the ads-free product.
	/// </summary>
	public static string[] storeProductIds = new string[]
	{
		"com.elmenex.riprally.zombierace.c100",
		"com.elmenex.riprally.zombierace.c500",
		"com.elmenex.riprally.zombierace.c1000",
		"com.elmenex.riprally.zombierace.c2500",
		"com.elmenex.riprally.zombierace.a0",
	};

	/// <summary>
	/// Holds only the four credit packs, keyed by the same id strings; the ads-free id has no entry
	/// here.
	/// </summary>
	public static KeyValuePair<string, int>[] storeProductsCredits = new KeyValuePair<string, int>[]
	{
		new KeyValuePair<string, int>(storeProductIds[0], 100),
		new KeyValuePair<string, int>(storeProductIds[1], 500),
		new KeyValuePair<string, int>(storeProductIds[2], 1000),
		new KeyValuePair<string, int>(storeProductIds[3], 2500),
	};

	/// <summary>
	/// Display prices, indexed by ProductId in the same way as storeProductIds.
	/// </summary>
	public static string[] storeProductsPrice = new string[] { "0.99", "2.99", "4.99", "9.99", "1.99" };

	/// <summary>
	/// Each value is cast straight to an index into storeProductIds and storeProductsPrice, so the
	/// enum and both arrays must keep the same order.
	/// </summary>
	public enum ProductId
	{
		Credits100 = 0,
		Credits500,
		Credits1000,
		Credits2500,
		AdsFree,
	}

	public enum QualityLevel
	{
		LOW,
		HIGH,
	}

	/// <summary>
	/// Run data carried across a scene load; LoadScenarioNow stores it, and LoadGarage and a fresh
	/// LoadScenario leave it null.
	/// </summary>
	public class SceneData
	{
		public int score;
		public int currentZombieBurst;
	}

	/// <summary>
	/// Base revive price used by CreditsForRespawn.
	/// </summary>
	private const int CREDITS_FOR_RESPAWN = 5;
	/// <summary>
	/// Gear parts needed for each unlock in PickedItemPart.
	/// </summary>
	private const int PARTS_PER_UNLOCK = 5;
	/// <summary>
	/// Values passed to Utils.Luck by LuckLaunchPickableCoin; the boss value is used for boss
	/// drops.
	/// </summary>
	private const float COIN_CHANCE = 0.1f;
	private const float BOSS_COIN_CHANCE = 0.5f;

	/// <summary>
	/// Set by Awake as well as by the getter, so a Blackboard whose Awake runs first also becomes
	/// the instance.
	/// </summary>
	private static Blackboard instance;

	public GameState gameState;
	/// <summary>
	/// HIGH is only a default, because Awake overwrites it from the device quality setting.
	/// </summary>
	public QualityLevel qualityLevel = QualityLevel.HIGH;

	/// <summary>
	/// Raised by the OnStore* handlers, which check each event for null because it has no listeners
	/// until someone subscribes.
	/// </summary>
	public event Action onProductPurchased;
	public event Action onProductPurchasedFailed;
	public event Action onProductPurchasedCancelled;
	public event Action onRestoreTransactions;
	public event Action onRestoreTransactionsFailed;

	private Store store;
	private GameCenter gameCenter;
	private FacebookWrapper facebookWrapper;
	/// <summary>
	/// Revives used in the current run. Only the one-argument LoadScenario resets it, so a run
	/// moved to another scenario through the coroutine overload keeps the revive price rising.
	/// </summary>
	private int revives;

	/// <summary>
	/// Stored in gameState, so the mission is saved with it; it may be null, and
	/// IncrementMissionsAcomplished allows for that.
	/// </summary>
	public Mission Mission { get { return gameState.currentMission; } set { gameState.currentMission = value; } }
	/// <summary>
	/// Awake starts it at None, and it stays None until a scenario is set or loaded.
	/// </summary>
	public Data.LevelId CurrentScenario { get; private set; }
	/// <summary>
	/// Null after LoadGarage or a fresh LoadScenario; it is non-null only when the coroutine
	/// overload was given data.
	/// </summary>
	public SceneData CurrentSceneData { get; private set; }
	public Store Store { get { return store; } }
	public GameCenter GameCenter { get { return gameCenter; } }
	public FacebookWrapper FacebookWrapper { get { return facebookWrapper; } }

	public static Blackboard Instance
	{
		get
		{
			if (instance == null)
			{
				// The first access anywhere creates the object, and DontDestroyOnLoad keeps it
				// across scene loads. AddComponent runs Awake and OnEnable before it returns, so
				// the state and the Store already exist when the getter returns.
				GameObject go = new GameObject("Blackboard");
				DontDestroyOnLoad(go);
				instance = go.AddComponent<Blackboard>();
			}
			return instance;
		}
	}

	/// <summary>
	/// Phone-sized screens: a diagonal under seven inches.
	/// </summary>
	public static bool IsScreenSmall()
	{
		// Pixel diagonal divided by dots per inch gives inches. For example, 1920x1080 at 440 dpi
		// gives about 2203 / 440 ≈ 5.0, which counts as small. If Screen.dpi reports 0 the float
		// division gives infinity, and the test is false.
		return Mathf.Sqrt(Screen.width * Screen.width + Screen.height * Screen.height) / Screen.dpi < 7f;
	}

	void Awake()
	{
		instance = this;
		// The device's lowest quality setting is the low-quality hardware.
		qualityLevel = QualitySettings.GetQualityLevel() == 0 ? QualityLevel.LOW : QualityLevel.HIGH;
		CurrentScenario = Data.LevelId.None;
		// On a null result the next lines build a fresh state instead.
		gameState = DataSerializer.Load<GameState>();
		if (gameState == null)
		{
			// The scene's vehicle presets, when there are any, give the starting loadouts.
			VehicleConfigurationManager presets = FindObjectOfType(typeof(VehicleConfigurationManager)) as VehicleConfigurationManager;
			gameState = presets != null ? new GameState(presets) : new GameState();
		}
		// Store and GameCenter live on this persistent object, so they survive scene loads too.
		// store must be set here, before OnEnable subscribes to it.
		store = gameObject.AddComponent<Store>();
		gameCenter = gameObject.AddComponent<GameCenter>();
		facebookWrapper = new FacebookWrapper();
		// Loads the saved language at start-up; SetLanguage handles later changes.
		LocalizationManager.getInstance().LoadLanguage(gameState.language);
	}

	void OnEnable()
	{
		// OnEnable runs right after Awake, so store is already assigned when these subscriptions
		// are made.
		store.onProductPurchased += OnStorePurchased;
		store.onProductPurchasedFailed += OnStorePurchaseFailed;
		store.onProductPurchasedCancelled += OnStorePurchaseCancelled;
		store.onRestoreTransactions += OnStoreRestored;
		store.onRestoreTransactionsFailed += OnStoreRestoreFailed;
	}

	void OnDisable()
	{
		// Removes the same handlers, so a disabled Blackboard stops relaying store events.
		store.onProductPurchased -= OnStorePurchased;
		store.onProductPurchasedFailed -= OnStorePurchaseFailed;
		store.onProductPurchasedCancelled -= OnStorePurchaseCancelled;
		store.onRestoreTransactions -= OnStoreRestored;
		store.onRestoreTransactionsFailed -= OnStoreRestoreFailed;
	}

	public void SaveGame()
	{
		// Writes the whole gameState. The setters in this class change memory only, so their
		// changes are lost unless this runs.
		DataSerializer.Save(gameState);
	}

	// Currencies
	public int GetCoinsCount() { return gameState.coins; }
	/// <summary>
	/// The increase and decrease methods for both currencies neither clamp the count nor save.
	/// </summary>
	public void IncreaseCoinsCount(int _amount) { gameState.coins += _amount; }
	public void DecreaseCoinsCount(int _amount) { gameState.coins -= _amount; }
	public int GetCreditsCount() { return gameState.credits; }
	public void IncreaseCreditsCount(int _amount) { gameState.credits += _amount; }
	public void DecreaseCreditsCount(int _amount) { gameState.credits -= _amount; }

	/// <summary>
	/// The revive price grows with the wave and with every revive already used in the run.
	/// </summary>
	public int CreditsForRespawn(int _waveIdx)
	{
		// For example, wave 3 with one revive already used costs (5 + 3) × 2 = 16 credits, and the
		// next revive on that wave costs (5 + 3) × 3 = 24.
		return (CREDITS_FOR_RESPAWN + _waveIdx) * (revives + 1);
	}

	public void IncreaseRevives() { revives++; }
	public void ResetRevives() { revives = 0; }

	// Vehicles
	public Data.VehicleId GetCurrentVehicleId() { return (Data.VehicleId)gameState.currentVehicleIndex; }
	public void SetCurrentVehicleId(Data.VehicleId _vehicle) { gameState.currentVehicleIndex = (int)_vehicle; }
	/// <summary>
	/// The VehicleId value is the index, so vehicleDataList must follow the enum's vehicle order.
	/// </summary>
	public bool IsVehicleLocked(Data.VehicleId _vehicle) { return gameState.vehicleDataList[(int)_vehicle].locked; }
	public void UnlockVehicle(Data.VehicleId _vehicle) { gameState.vehicleDataList[(int)_vehicle].locked = false; }
	public string GetVehicleName(Data.VehicleId _vehicle) { return gameState.vehicleDataList[(int)_vehicle].configuration.vehicleName; }
	/// <summary>
	/// The Increase*Level methods below increment a field on the returned object. That change lasts
	/// because VehicleConfiguration is a reference type; an incremented copy would not compile.
	/// </summary>
	public VehicleConfiguration GetCurrentVehicleConfig() { return gameState.vehicleDataList[gameState.currentVehicleIndex].configuration; }

	// Items, equipment and levels
	public bool IsItemUnlocked(Data.Id _item)
	{
		// Attributes are never bought, only upgraded.
		return Data.IsAttr(_item) || gameState.unlockedItems[(int)_item];
	}

	public void UnlockItem(Data.Id _item) { gameState.unlockedItems[(int)_item] = true; }

	/// <summary>
	/// Passing None leaves out no real item, so this is true only when no item with a positive
	/// unlockOrder is still locked.
	/// </summary>
	public bool AreAllItemsUnlocked()
	{
		return GetNextUnlockableItem(Data.Id.None) == Data.Id.None;
	}

	/// <summary>
	/// The first still locked item in the unlock order, leaving out the given one; None when
	/// nothing is left.
	/// </summary>
	public Data.Id GetNextUnlockableItem(Data.Id _item)
	{
		// Linear scan that keeps the locked item with the smallest positive unlockOrder.
		// unlockedItems must be at least as long as itemTable.
		Data.Id next = Data.Id.None;
		for (int i = 0; i < Data.itemTable.Length; i++)
		{
			int order = Data.itemTable[i].unlockOrder;
			// Rows with order 0, such as the attributes, MachineGun and None, never qualify.
			// Example: with FrontalSteelWall (order 1) unlocked this returns LateralSteelWall (2);
			// passing LateralSteelWall as _item gives Shotgun (3) instead.
			if (order > 0 && (Data.Id)i != _item && !gameState.unlockedItems[i] && (next == Data.Id.None || order < Data.itemTable[(int)next].unlockOrder))
			{
				next = (Data.Id)i;
			}
		}
		return next;
	}

	/// <summary>
	/// Counts a picked gear part; every PARTS_PER_UNLOCK parts unlock the next item, which is
	/// returned. None when this part unlocked nothing.
	/// </summary>
	public Data.Id PickedItemPart()
	{
		// The part is counted even when nothing is left to unlock, so itemParts can keep growing
		// past PARTS_PER_UNLOCK.
		gameState.itemParts++;
		Data.Id next = GetNextUnlockableItem(Data.Id.None);
		if (gameState.itemParts < PARTS_PER_UNLOCK || next == Data.Id.None)
		{
			return Data.Id.None;
		}
		// Example: 4 stored parts plus this one make 5, which unlocks the next item and leaves 0.
		gameState.itemParts -= PARTS_PER_UNLOCK;
		UnlockItem(next);
		return next;
	}

	public int GetItemLevel(Data.Id _item) { return gameState.itemUpgradeLevels[(int)_item]; }
	/// <summary>
	/// Levels for non-attribute items are stored per item; attribute levels are stored on the
	/// current vehicle's configuration instead.
	/// </summary>
	public void IncreaseItemNoAttrLevel(Data.Id _item) { gameState.itemUpgradeLevels[(int)_item]++; }

	public int GetCurrentLifeLevel() { return GetCurrentVehicleConfig().lifeLevel; }
	public int GetCurrentAmmunitionLevel() { return GetCurrentVehicleConfig().ammunitionLevel; }
	public int GetCurrentHandlingLevel() { return GetCurrentVehicleConfig().handlingLevel; }
	public void IncreaseCurrentLifeLevel() { GetCurrentVehicleConfig().lifeLevel++; }
	public void IncreaseCurrentAmmunitionLevel() { GetCurrentVehicleConfig().ammunitionLevel++; }
	public void IncreaseCurrentHandlingLevel() { GetCurrentVehicleConfig().handlingLevel++; }

	/// <summary>
	/// Delegates to GetCurrentItemSelected with the vehicle currently selected.
	/// </summary>
	public Data.Id GetCurrentItem(VehicleConfiguration.ItemSlot _slot)
	{
		return GetCurrentItemSelected(GetCurrentVehicleId(), _slot);
	}

	public Data.Id GetCurrentItemSelected(Data.VehicleId _vehicle, VehicleConfiguration.ItemSlot _slot)
	{
		VehicleConfiguration config = gameState.vehicleDataList[(int)_vehicle].configuration;
		switch (_slot)
		{
			case VehicleConfiguration.ItemSlot.Frontal:
				return config.currentFrontal;
			case VehicleConfiguration.ItemSlot.Lateral:
				return config.currentLateral;
			case VehicleConfiguration.ItemSlot.Weapon:
				return config.currentWeapon;
		}
		// A slot outside the three cases reads as no item.
		return Data.Id.None;
	}

	public void SetCurrentItem(VehicleConfiguration.ItemSlot _slot, Data.Id _item)
	{
		// Changes only the selected vehicle; a slot outside the three cases leaves it untouched.
		VehicleConfiguration config = GetCurrentVehicleConfig();
		switch (_slot)
		{
			case VehicleConfiguration.ItemSlot.Frontal:
				config.currentFrontal = _item;
				break;
			case VehicleConfiguration.ItemSlot.Lateral:
				config.currentLateral = _item;
				break;
			case VehicleConfiguration.ItemSlot.Weapon:
				config.currentWeapon = _item;
				break;
		}
	}

	// Unlock prices
	public int CoinsForUnlockNoAttr(Data.Id _item) { return Data.itemTable[(int)_item].coinsForUnlock; }
	public int CreditsForUnlockNoAttr(Data.Id _item) { return Data.itemTable[(int)_item].creditsForUnlock; }
	public int CoinsForUnlockAttr(Data.Id _item, Data.VehicleId _vehicle) { return Data.itemTable[(int)_item].coinsForUnlock; }
	public int CreditsForUnlockAttr(Data.Id _item, Data.VehicleId _vehicle) { return Data.itemTable[(int)_item].creditsForUnlock; }

	// Scenarios and scene loading
	public void SetCurrentScenario(Data.LevelId _level) { CurrentScenario = _level; }

	public void LoadGarage()
	{
		// Clears the run data, so no score or wave carries into the garage.
		CurrentSceneData = null;
		SceneLoader.LoadScene("Garage", NewTransition(), false);
	}

	/// <summary>
	/// A fresh run of the level.
	/// </summary>
	public void LoadScenario(Data.LevelId _level)
	{
		// This fresh-run path is the only place that resets the revive count.
		ResetRevives();
		LoadScenarioNow(_level, null);
	}

	/// <summary>
	/// Loads the level carrying the run's data; started by ArenaMode when the waves move the run to
	/// another scenario.
	/// </summary>
	public IEnumerator LoadScenario(Data.LevelId _level, SceneData _data)
	{
		// Loads when the coroutine takes its first step and then ends; it does not reset revives.
		LoadScenarioNow(_level, _data);
		yield break;
	}

	public void LoadScenarioNow(Data.LevelId _level, SceneData _data)
	{
		CurrentScenario = _level;
		CurrentSceneData = _data;
		// The scene is loaded by the LevelId's name, so each level scene must be named after its
		// enum value.
		SceneLoader.LoadScene(_level.ToString(), NewTransition(), false);
	}

	private GameObject NewTransition()
	{
		// If the prefab is missing this returns null, and SceneLoader receives null.
		UnityEngine.Object prefab = Resources.Load("Transitions/SimpleTransition", typeof(GameObject));
		return prefab != null ? Instantiate(prefab) as GameObject : null;
	}

	/// <summary>
	/// Keeps the highest wave reached, which the checkpoint panel offers.
	/// </summary>
	public void SetMaxCheckpoint(int _waveIdx)
	{
		// Kept in PlayerPrefs apart from gameState, so SaveGame does not write it; only a higher
		// wave replaces the stored value.
		if (_waveIdx > PlayerPrefs.GetInt("checkpoint", 0))
		{
			PlayerPrefs.SetInt("checkpoint", _waveIdx);
		}
	}

	/// <summary>
	/// Drops the score carried into the next scenario.
	/// </summary>
	public void ResetScore()
	{
		// Null after the garage or a fresh run, and then there is nothing to clear.
		if (CurrentSceneData != null)
		{
			CurrentSceneData.score = 0;
		}
	}

	// Progression, missions and scores
	public GameState.GameMode GetCurrentGameMode() { return gameState.currentGameMode; }
	public void EnableRegularGame() { gameState.currentGameMode = GameState.GameMode.RegularGame; }
	public int GetNumberOfTutorialPlays() { return gameState.playsInTutorialMode; }
	public void IncrementTutorialPlay() { gameState.playsInTutorialMode++; }

	public int GetNumberMissionsAcomplished() { return gameState.missionsAcomplished; }

	/// <summary>
	/// Also records the finished objectives, so new missions do not repeat them.
	/// </summary>
	public void IncrementMissionsAcomplished()
	{
		// Counts the mission even when no Mission is set.
		gameState.missionsAcomplished++;
		if (Mission != null)
		{
			foreach (Mission.GameObjective o in Mission.objectives)
			{
				// IsMissionObjectivePreviouslyAcomplished matches exact strings, so phrases looked
				// up there must be built with these same GetPhrase arguments.
				gameState.missionObjectivesAcomplished.Add(o.GetPhrase(true, false));
			}
		}
	}

	public bool IsMissionObjectivePreviouslyAcomplished(string _phrase)
	{
		return gameState.missionObjectivesAcomplished.Contains(_phrase);
	}

	public int GetAlwaysHighScore() { return gameState.alwaysHighScore; }

	public bool TrySetNewAlwaysHighScore(int _score)
	{
		// A tie is not a record, so an equal score returns false and leaves the stored value.
		if (_score <= gameState.alwaysHighScore)
		{
			return false;
		}
		gameState.alwaysHighScore = _score;
		return true;
	}

	/// <summary>
	/// The weekly best starts again when the week of the year changes.
	/// </summary>
	public bool TrySetNewWeeklyHighScore(int _score)
	{
		DateTime now = DateTime.UtcNow;
		// The year and week number form a string key. When the key changes, the weekly best resets
		// to 0 before the comparison, so any positive score is the first record of a new week.
		string week = now.Year + "-" + System.Globalization.ISOWeek.GetWeekOfYear(now);
		if (gameState.weeklyHighscoreLastDate != week)
		{
			gameState.weeklyHighscoreLastDate = week;
			gameState.weeklyHighscore = 0;
		}
		if (_score <= gameState.weeklyHighscore)
		{
			return false;
		}
		gameState.weeklyHighscore = _score;
		return true;
	}

	public int GetScenarioBestScore(Data.LevelId _level) { return gameState.bestScore[(int)_level]; }
	public void SetScenarioBestScore(Data.LevelId _level, int _score) { gameState.bestScore[(int)_level] = _score; }

	public void UploadLeaderboardScores()
	{
		// Uploads the all-time best only, not the weekly one.
		gameCenter.UploadAndStoreScore(LEADERBOARD_ID, gameState.alwaysHighScore);
	}

	public bool GetFirstUpgradeConsumed() { return gameState.showFirstUpgradeConsumed; }
	public void SetFirstUpgradeConsumed() { gameState.showFirstUpgradeConsumed = true; }
	public bool GetFirstCoinsConsumed() { return gameState.showFirstCoinsConsumed; }
	public void SetFirstCoinsConsumed() { gameState.showFirstCoinsConsumed = true; }
	public bool GetVolcanoUnlocked() { return gameState.volcanoUnlock; }
	public void SetVolcanoUnlocked() { gameState.volcanoUnlock = true; }
	public int GetCoinsPick() { return gameState.coinsPick; }

	public void ThreatTimePlaying()
	{
		// Adds one frame's time per call, so it counts seconds only if called once per frame.
		gameState.timePlaying += Time.deltaTime;
	}

	public bool LuckLaunchPickableCoin(bool _fromBoss)
	{
		// Boss drops use the higher chance value.
		return Utils.Luck(_fromBoss ? BOSS_COIN_CHANCE : COIN_CHANCE);
	}

	public QualityLevel GetQualityLevel() { return qualityLevel; }

	// Audio and language
	public bool IsMusicOn() { return gameState.musicOn; }

	public void EnableMusic(bool _enable)
	{
		// Turning music off stops it at once with a zero fade; turning it on only sets the flag
		// and starts nothing here.
		gameState.musicOn = _enable;
		if (!_enable)
		{
			MusicManager.Instance.stopMusic(0f);
		}
	}

	public bool IsSoundOn() { return gameState.soundOn; }
	public void EnableSound(bool _enable) { gameState.soundOn = _enable; }

	/// <summary>
	/// Called every frame by the garage menu, so the texts load only when the language changes.
	/// </summary>
	public void SetLanguage(string _language)
	{
		// Also reloads when the manager has no language loaded, even if the name has not changed.
		if (gameState.language != _language || !LocalizationManager.getInstance().hasLanguageLoaded())
		{
			gameState.language = _language;
			LocalizationManager.getInstance().LoadLanguage(_language);
		}
	}

	// Store
	public bool ReconectToStore() { return !store.productsReceived; }

	public void BuyProduct(ProductId _product)
	{
		// The ProductId value picks the id sent to the store.
		store.PurchaseProduct(storeProductIds[(int)_product]);
	}

	public void RestoreIAPs()
	{
		store.RestoreCompletedTransactions();
	}

	/// <summary>
	/// updateBool0 is the saved ads-free flag, set in OnStorePurchased.
	/// </summary>
	public bool GetAdsFreePurchased() { return gameState.updateBool0; }

	public bool HasLoggedIntoFacebook() { return gameState.hasLoggedIntoFacebook; }

	/// <summary>
	/// A paid product is granted and saved before the listeners hear of it.
	/// </summary>
	void OnStorePurchased(string _productId)
	{
		// The ads-free id is not in storeProductsCredits, so buying it adds no credits.
		if (_productId == storeProductIds[(int)ProductId.AdsFree])
		{
			gameState.updateBool0 = true;
		}
		// Checks every pack. An id that matches none still leads to a save and the purchased
		// event.
		foreach (KeyValuePair<string, int> pack in storeProductsCredits)
		{
			if (pack.Key == _productId)
			{
				IncreaseCreditsCount(pack.Value);
			}
		}
		SaveGame();
		if (onProductPurchased != null)
			onProductPurchased();
	}

	void OnStorePurchaseFailed()
	{
		if (onProductPurchasedFailed != null)
			onProductPurchasedFailed();
	}

	void OnStorePurchaseCancelled()
	{
		if (onProductPurchasedCancelled != null)
			onProductPurchasedCancelled();
	}

	void OnStoreRestored()
	{
		if (onRestoreTransactions != null)
			onRestoreTransactions();
	}

	void OnStoreRestoreFailed()
	{
		if (onRestoreTransactionsFailed != null)
			onRestoreTransactionsFailed();
	}
}
