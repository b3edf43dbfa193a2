/*
 * Tracks a mission as a list of objectives and passes zombie kills, item pickups, waves reached
 * and killing sprees to each of them. Each GameObjective keeps two progress fractions from 0 to 1:
 * progressInstant for the current run and progressSaved for what has been kept. UpdateObjective
 * copies instant into saved, and ResetObjective copies saved back into instant, so an unfinished
 * run can be discarded. GetPhrase builds the localized objective sentence from the same fields.
 */
using UnityEngine;
using System.Collections.Generic;

public class Mission {

	/// <summary>
	/// Empty after construction; with no objectives, AllObjectivesRulesAcomplished returns true.
	/// </summary>
	public List<GameObjective> objectives = new List<GameObjective>();

	// rewards
	public const int MIN_REWARD = 250;
	public const int MAX_REWARD = 750;
	public const int REWARD_PER_MISSION = 25;
	public const int REWARD_FACEBOOK = 500;

	public Mission() {
		objectives.Clear();
	}

	// Se encarga de reiniciar una mision al estado inicial
	public void ResetMission() {
		missionTraza += "ResetMission\n";//Debug Traces Mission
		// Stamps the driver's last-damage time before each objective drops its unsaved progress.
		DriverDamageable.lastTimeDriverReceiveDamage = Time.time;
		foreach (GameObjective o in objectives) {
			o.ResetObjective();
		}
	}

	/// <summary>
	/// Starts at 250, grows by 25 per accomplished mission and stops at 750. Example: 10 missions
	/// give 500; 20 or more give 750.
	/// </summary>
	public int Reward() {
		int mult = Blackboard.Instance.GetNumberMissionsAcomplished();
		int reward = System.Math.Min(MAX_REWARD, MIN_REWARD + mult * REWARD_PER_MISSION);
		return reward;
	}

	/// <summary>
	/// Each Threat method forwards to every objective; objectives of another type ignore the event.
	/// </summary>
	public void ThreatZombieKilled(Zombie _zombie, Data.Id _weapon) {
		foreach (GameObjective o in objectives) {
			o.ThreatZombieKilled(_zombie, _weapon);
		}
	}

	public void ThreatItemGet(PickableItem.ItemType _item) {
		foreach (GameObjective o in objectives) {
			o.ThreatItemGet(_item);
		}
	}

	public void ThreatReachWave(int _idxWave) {
		foreach (GameObjective o in objectives) {
			o.ThreatReachWave(_idxWave);
		}
	}

	public void ThreatKillingSpree(int _amount) {
		foreach (GameObjective o in objectives) {
			o.ThreatKillingSpree(_amount);
		}
	}

	/// <summary>
	/// &amp;= evaluates every objective; the result is true only if all pass RuleAcomplished with
	/// the same _end.
	/// </summary>
	public bool AllObjectivesRulesAcomplished(bool _end) {
		bool r = true;
		foreach (GameObjective o in objectives) {
			r &= o.RuleAcomplished(_end);
		}
		return r;
	}

	/// <summary>
	/// One objective: a type, a target amount and optional filters on vehicle, scenario, zombie
	/// type, item type and gadget, where None means any.
	/// </summary>
	public class GameObjective {
        /// <summary>
        /// Tag tables are indexed by casting the matching enum to int, so their order must follow
        /// those enums; ObjectiveType.Last maps to the empty last tag.
        /// </summary>
        public static string[] TAG_ObjectiveType =
        {
            "OBJECTIVE_KILL",
            "OBJECTIVE_KILLING_SPREE",
            "OBJECTIVE_REACH_WAVE",
            "OBJECTIVE_COLLECT",
            "",
        };

        public static string[] TAG_ObjectiveZombieType =
        {
            "ZOMBIE_TYPE_MINION_OBJ_PLURAL",
            "ZOMBIE_TYPE_MINION_OBJ_PLURAL",
            "ZOMBIE_TYPE_BOMBER_OBJ_PLURAL",
            "ZOMBIE_TYPE_SPITTER_OBJ_PLURAL",
            "ZOMBIE_TYPE_FAT_OBJ_PLURAL",
            "ZOMBIE_TYPE_BOSS_OBJ_PLURAL",
            "ZOMBIE_TYPE_ANY_OBJ",
        };

        public static string[] TAG_VehicleType =
        {
			"MISSION_OBJ_VEHICLE_NAME_PONTIAC",
			"MISSION_OBJ_VEHICLE_NAME_VAN",
			"MISSION_OBJ_VEHICLE_NAME_JEEP",
			"MISSION_OBJ_VEHICLE_NAME_FUNERARY",
			"MISSION_OBJ_VEHICLE_NAME_TANK",
            "",
        };

        /// <summary>
        /// Indexed by (int)gadget; the first three entries are empty.
        /// </summary>
        public static string[] TAG_WeaponType = 
		{
            "", "", "",
			"MISSION_OBJ_ITEM_NAME_FRONTAL_WALL",
			"MISSION_OBJ_ITEM_NAME_FRONTAL_SPIKES",
			"MISSION_OBJ_ITEM_NAME_FRONTAL_BLADES",
			"MISSION_OBJ_ITEM_NAME_FRONTAL_GUN",
			"MISSION_OBJ_ITEM_NAME_LATERAL_WALL",
			"MISSION_OBJ_ITEM_NAME_LATERAL_SPIKES",
			"MISSION_OBJ_ITEM_NAME_LATERAL_BLADES",
			"MISSION_OBJ_ITEM_NAME_LATERAL_PULSE",
			"MISSION_OBJ_ITEM_NAME_LATERAL_LIGHTNING",
			"MISSION_OBJ_ITEM_NAME_MACHINEGUN",
			"MISSION_OBJ_ITEM_NAME_RAILGUN",
			"MISSION_OBJ_ITEM_NAME_GATLING",
			"MISSION_OBJ_ITEM_NAME_SHOTGUN",
			"MISSION_OBJ_ITEM_NAME_ROCKETLAUNCHER",
			"MISSION_OBJ_ITEM_NAME_GRENADELAUNCHER",
			"MISSION_OBJ_ITEM_NAME_FLAMETHROWER",
            "",
		};
        public static string[] TAG_LevelType = { "MISSION_OBJ_LEVEL_01_NAME", "MISSION_OBJ_LEVEL_02_NAME", "MISSION_OBJ_LEVEL_03_NAME", "" };

		public enum ObjectiveType {
			Killing = 0,
			KillingSpree = 1,
			ReachWave = 2,
			GetItem = 3,
			Last = 4,
		};

		public ObjectiveType type;
		public int amount = 0;
		public Data.VehicleId vehicle;
		public Data.LevelId scenario;
		public Zombie.ZombieType zombieType;
		public PickableItem.ItemType itemType;
		public Data.Id gadget;
		/// <summary>
		/// When true, UpdateObjective keeps partial progress; otherwise it keeps only a finished
		/// run.
		/// </summary>
		public bool accumulative = false;
		public float realAmount = 0f;
		/// <summary>
		/// Both progress values are fractions of amount; 1 means done.
		/// </summary>
		public float progressSaved = 0;
		public float progressInstant = 0;
		
		public GameObjective() {
		}
		
		public GameObjective(ObjectiveType _type, int _amount, Data.VehicleId _vehicle, Data.LevelId _scenario, Zombie.ZombieType _zombieType, 
							 PickableItem.ItemType _itemType, Data.Id _gadget, bool _accumulative, float _realAmount) {
			SetObjective(_type, _amount, _vehicle, _scenario, _zombieType, _itemType, _gadget, _accumulative, _realAmount);
		}

		public float GetProgressInstant() {
			return progressInstant;
		}

		public void SetProgressInstant(float _progress) {
			progressInstant = _progress;
		}

		public float GetProgressSaved() {
			return progressSaved;
		}
		
		public void SetProgressSaved(float _progress) {
			progressSaved = _progress;
		}

		public bool GetInstantFinished() {
			return (GetProgressInstant() >= 1f) ? true : false;
		}

		public void SetInstantFinished(bool _set) {
			if (_set) {
				SetProgressInstant(1f);
			} else {
				SetProgressInstant(0f);
			}
		}

		public bool GetSavedFinished() {
			return (GetProgressSaved() >= 1f) ? true : false;
		}

		public void SetSavedFinished(bool _set) {
			if (_set) {
				SetProgressSaved(1f);
			} else {
				SetProgressSaved(0f);
			}
		}

		/// <summary>
		/// _end shows saved progress, otherwise instant progress. Killing and GetItem get a counter
		/// unless _forSave is set. Example: amount 4 at progress 0.5 adds 2/4; with _forSave only 4
		/// is added.
		/// </summary>
		public string GetPhrase(bool _forSave, bool _end) {
			float progress = (_end) ? GetProgressSaved() : GetProgressInstant();
			string s = LocalizationManager.getInstance().GetText(TAG_ObjectiveType[(int)type]);

			if (!_forSave && (type == ObjectiveType.GetItem || type == ObjectiveType.Killing)) {
				s += " " + (int)(progress*amount) + "/" + amount;
			} else {
                s += " " + amount;
			}
            //OTROS OBJETIVOS
			if (itemType != PickableItem.ItemType.None) {
				if (itemType == PickableItem.ItemType.Ammunition) {
					s += " " + (amount > 1 ? LocalizationManager.getInstance().GetText("COLLECT_ITEM_AMMO_BOX_PLURAL") : 
					          LocalizationManager.getInstance().GetText("COLLECT_ITEM_AMMO_BOX_SINGULAR"));
				} else if (itemType == PickableItem.ItemType.Health) {
					s += " " + (amount > 1 ? LocalizationManager.getInstance().GetText("COLLECT_ITEM_HEALTH_BOX_PLURAL") : 
					          LocalizationManager.getInstance().GetText("COLLECT_ITEM_HEALTH_BOX_SINGULAR"));
				}
			} else if (type == ObjectiveType.GetItem) {
				s += " " + (amount > 1 ? LocalizationManager.getInstance().GetText("COLLECT_ITEM_PLURAL") : LocalizationManager.getInstance().GetText("COLLECT_ITEM_SINGULAR"));
			}
            //OBJETIVOS MATAR ZOMBIE
			if (zombieType == Zombie.ZombieType.Boss) {
				if (amount > 1) {
					s += " " + LocalizationManager.getInstance().GetText("ZOMBIE_TYPE_BOSS_OBJ_PLURAL");
				} else {
					s += " " + LocalizationManager.getInstance().GetText("ZOMBIE_TYPE_BOSS_OBJ_SINGULAR");
				}
			} else if (zombieType != Zombie.ZombieType.None) {
				s += " " + LocalizationManager.getInstance().GetText(TAG_ObjectiveZombieType[(int)zombieType]);
			} else if (type == ObjectiveType.Killing) {
				s += " " + LocalizationManager.getInstance().GetText("ZOMBIE_TYPE_ANY_OBJ");
			}
			//KillingSprres
			if (type == ObjectiveType.KillingSpree) {
                s += " " + LocalizationManager.getInstance().GetText("OBJECTIVE_KILLING_SPREE_IN_A_ROW");
			}
            //COMANPATIBLES A TODOS LOS OBJETIVOS
			if (vehicle != Data.VehicleId.None) {
				s += " " + LocalizationManager.getInstance().GetText("OBJECTIVE_WITH_THE_VEHICLE") + " " + LocalizationManager.getInstance().GetText(TAG_VehicleType[(int)vehicle]);
			}
			if (scenario != Data.LevelId.None) {
                s += " " + LocalizationManager.getInstance().GetText("OBJECTIVE_IN_THE_SCENARIO") + " " + LocalizationManager.getInstance().GetText(TAG_LevelType[(int)scenario]);
			}
			if (gadget != Data.Id.None) {
				s += " " + LocalizationManager.getInstance().GetText("OBJECTIVE_WITH_THE_GADGET") + " " + LocalizationManager.getInstance().GetText(TAG_WeaponType[(int)gadget]);
			}
			// Only non-accumulative Killing and GetItem objectives get the in-a-game suffix.
			if (!accumulative) {
				if (type == ObjectiveType.Killing || type == ObjectiveType.GetItem) {
                    s += " " + LocalizationManager.getInstance().GetText("OBJECTIVE_IN_A_GAME");
				}
			}
			return s;
		}

		/// <summary>
		/// Overwrites every field and zeroes both progress values, so reusing an objective discards
		/// its progress.
		/// </summary>
		public void SetObjective(ObjectiveType _type, int _amount, Data.VehicleId _vehicle, Data.LevelId _scenario, Zombie.ZombieType _zombieType, 
		                         PickableItem.ItemType _itemType, Data.Id _gadget, bool _accumulative, float _realAmount) {
			type = _type;
			amount = _amount;
			vehicle = _vehicle;
			scenario = _scenario;
			zombieType = _zombieType;
			itemType = _itemType;
			gadget = _gadget;
			accumulative = _accumulative;
			realAmount = _realAmount;
			progressInstant = 0;
			progressSaved = 0;
		}

		public void ResetObjective() {
			missionTraza += "ResetObjective\n";//Debug Traces Mission
			SetProgressInstant(GetProgressSaved());
		}

		/// <summary>
		/// Example: a non-accumulative kill objective at 0.6 does not save, and the next
		/// ResetObjective sets it back to its saved value.
		/// </summary>
		public void UpdateObjective() {
			missionTraza += "UpdateObjective\n";//Debug Traces Mission
			if (accumulative || GetInstantFinished()) {
				SetProgressSaved(GetProgressInstant());
			}
		}

		/// <summary>
		/// With _end the current run's instant progress decides; otherwise the saved progress does.
		/// </summary>
		public bool RuleAcomplished(bool _end) {
			if (_end) {
				return (GetProgressInstant() >= 1f);
			} else {
				return (GetProgressSaved() >= 1f);
			}
		}

		/// <summary>
		/// Each filter check passes when its filter is None or matches the current value.
		/// </summary>
		public bool VehicleOk() {
			return (vehicle != Data.VehicleId.None && vehicle != Blackboard.Instance.GetCurrentVehicleId()) ? false : true;
		}

		public bool ScenarioOk() {
			return (scenario != Data.LevelId.None && scenario != Blackboard.Instance.CurrentScenario) ? false : true;
		}

		public bool WeaponOk(Data.Id _weapon) {
			return (gadget != Data.Id.None && gadget != _weapon) ? false : true;
		}

		public bool ItemOk(PickableItem.ItemType _item) {
			return (itemType != PickableItem.ItemType.None && itemType != _item) ? false : true;
		}

		/// <summary>
		/// Fails only when a type is required, the killed zombie's type differs, and the two are
		/// not both Minion or Runner. Example: requiring Minion and killing a Runner passes.
		/// </summary>
		public bool ZombieTypeOk(Zombie _zombie) {
			return (zombieType != Zombie.ZombieType.None
						&& zombieType != _zombie.type
						&& (zombieType != Zombie.ZombieType.Minion && zombieType != Zombie.ZombieType.Runner
							|| (_zombie.type != Zombie.ZombieType.Minion && _zombie.type != Zombie.ZombieType.Runner)))
					? false : true;
		}

		/// <summary>
		/// Passes when no gadget is required or the current vehicle config has it in the weapon,
		/// lateral or frontal slot.
		/// </summary>
		public bool EquipmentOk() {
			if (gadget == Data.Id.None) {
				return true;
			}
			VehicleConfiguration config = Blackboard.Instance.GetCurrentVehicleConfig();
			if (config.currentWeapon == gadget) {
				return true;
			}
			if (config.currentLateral == gadget) {
				return true;
			}
			if (config.currentFrontal == gadget) {
				return true;
			}
			return false;
		}

		/// <summary>
		/// Skipped once saved and instant progress are both done. Each matching kill adds 1/amount,
		/// clamped at 1. Example: amount 4 goes 0.25, 0.5, 0.75, 1. With amount 0, 1f/0 is
		/// infinity, so the first matching kill completes it.
		/// </summary>
		public void ThreatZombieKilled(Zombie _zombie, Data.Id _weapon) {
			if (GetSavedFinished() && GetInstantFinished()) {
				return;
			}
			if (type == ObjectiveType.Killing && VehicleOk() && ScenarioOk() && WeaponOk(_weapon) && ZombieTypeOk(_zombie)) {
				SetProgressInstant(GetProgressInstant() + 1f/(amount));
				if (GetProgressInstant() >= 1f) {
					SetProgressInstant(1f);
				}
			}
		}

		/// <summary>
		/// Counts the same way as kills, filtered by item type instead of weapon and zombie type.
		/// </summary>
		public void ThreatItemGet(PickableItem.ItemType _item) {
			if (GetSavedFinished() && GetInstantFinished()) {
				return;
			}
			if (type == ObjectiveType.GetItem && VehicleOk() && ScenarioOk() && ItemOk(_item)) {
				SetProgressInstant(GetProgressInstant() + 1f/(amount));
				if (GetProgressInstant() >= 1f) {
					SetProgressInstant(1f);
				}
			}
		}

		/// <summary>
		/// Completes when the wave index reaches amount - 1, so amount 5 completes on index 4; any
		/// lower wave sets instant progress back to 0.
		/// </summary>
		public void ThreatReachWave(int _idxWave) {
			if (GetSavedFinished() && GetInstantFinished()) {
				return;
			}
			if (type == ObjectiveType.ReachWave && VehicleOk() && ScenarioOk() && EquipmentOk()) {
				if (_idxWave >= amount-1) {
					SetProgressInstant(1f);
				} else {
					SetProgressInstant(0f);
				}
			}
		}

		/// <summary>
		/// A spree of at least amount completes it; shorter sprees leave progress unchanged.
		/// </summary>
		public void ThreatKillingSpree(int _amount) {
			if (GetSavedFinished() && GetInstantFinished()) {
				return;
			}
			if (type == ObjectiveType.KillingSpree && VehicleOk() && ScenarioOk() && EquipmentOk()) {
				if (_amount >= amount) {
					SetProgressInstant(1f);
				}
			}
		}
	};

	// DEBUG
	public static string missionTraza = "Mission\n";
}
