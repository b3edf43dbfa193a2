/*
 * Generates random missions of three objectives, each made of a type, an optional constraint and a
 * target count that grows with the number of missions the player has completed. CreateNewMission
 * first refreshes the generator table, then repeatedly draws a type by weighted roulette over
 * column 9 of PostRequisites and a constraint category over columns 3 to 7 of that type's row, and
 * builds each objective through CreateAmountsObjectiveSubcategory. The pickers read unlock state,
 * completed-mission count and coin totals from Blackboard.Instance, and vehicle costs go through
 * the instance's CostManager, so Awake must have run before any vehicle cost lookup.
 */
using System;
using UnityEngine;
using static Data;

public class MissionManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; the static vehicle cost lookup reads costManager through it.
    /// </summary>
    public static MissionManager instance;
    public CostManager costManager;

    protected Transform vehicleTransform;

    /// <summary>
    /// One row per objective type, by its integer value. Column 0 is the weight added per completed
    /// mission, column 1 the base weight, columns 3 to 7 the weights of the Vehicle, Scenario,
    /// ZombieType, Weapon and Item constraints, and column 8 the chance of the oneKill flag.
    /// </summary>
    static float[,] PreRequisites = new float[4, 11] {
   {0.06f, 1.0f, 1.0f, 0.15f, 0.25f, 0.5f, 0.15f, 0, 1, 0, 0},
   {0.03f, 0.0f, 1.0f, 0.5f, 0.5f, 0.0f, 0.5f, 0, 0, 0, 0},
   {0.04f, 1.0f, 1.0f, 0.5f, 0.5f, 0.0f, 0.5f, 0, 0, 0, 0},
   {0.05f, 0.5f, 1.0f, 0.5f, 0.5f, 0.0f, 0.0f, 1.0f, 0.5f, 0, 0},
  };
    /// <summary>
    /// Copy of the table whose columns 9 (type weight) and 10 (sum of constraint weights) are
    /// rewritten by RecalculateGeneratorTable; all other columns keep the values above.
    /// </summary>
    public static float[,] PostRequisites = PreRequisites.Clone() as float[,];

    /// <summary>
    /// Sum of column 9 over all four rows, used as the range for RandomObjectiveType.
    /// </summary>
    public static float totalMiss;

    public enum ObjectiveCategory
    {
        Amount, Vehicle, Scenario, ZombieType, Weapon, Item, Acum, None
    }

    public enum ObjectiveType
    {
        Killing, KillingSpree, ReachWave, GetItem, None
    }

    const int MIN_COINS_PICKED_VOLCANO = 40;

    static int GetVehicleCost(VehicleId _vehicleId)
    {
        return instance.costManager.GetVehicleCost(_vehicleId).coinsCost;
    }

    /// <summary>
    /// Two passes over vehicle ids 0 to 4: count the unlocked ones, draw an index below that count,
    /// then walk again until that many unlocked ids are passed. With none unlocked, Random.Range(0,
    /// 0) returns 0 and the loop falls through.
    /// </summary>
    static VehicleId GetRandomAvailableVehicle()
    {
        int i = 0;
        for (int j = 0; j <= 4; j++)
            if (!Blackboard.Instance.IsVehicleLocked((VehicleId)j))
                ++i;

        i = UnityEngine.Random.Range(0, i);

        for (int j = 0; j <= 4; j++)
            if (!Blackboard.Instance.IsVehicleLocked((VehicleId)j))
            {
                --i;
                if (i < 0) return (VehicleId)j;
            }

        return VehicleId.Pontiac; //This wont never happen
    }

    /// <summary>
    /// Strict comparison keeps the first of equally priced locked vehicles; when every vehicle is
    /// unlocked a random one is returned.
    /// </summary>
    static VehicleId GetCheapestNotAvailableVehicle()
    {
        float minCost = float.MaxValue;
        VehicleId minVehicle = VehicleId.None;

        for (int j = 0; j <= 4; j++)
            if (Blackboard.Instance.IsVehicleLocked((VehicleId)j))
            {
                if (GetVehicleCost((VehicleId)j) < minCost)
                {
                    minVehicle = (VehicleId)j;
                    minCost = GetVehicleCost(minVehicle);
                }
            }

        if (minVehicle == VehicleId.None)
            return GetRandomAvailableVehicle();

        return minVehicle;
    }

    public static float[] AmountZombies = new float[] { //Bonus for difficulty/easiness  of zombies
		0.1f, 1.0f , 0.2f, 0.1f, 0.2f,0.0010f, 1.0f
		};
    public static float[] WeaponEffectiveness = new float[] { //Bonus for easiness of different weapons
		1.0f, 1.0f,  1.0f,
        0.6f, 0.8f, 0.6f, 0.3f, 0.6f, 0.8f,
        1.0f, 0.1f, 0.5f, 0.9f, 0.5f, 1.0f, 0.9f,
        1.0f, 0.4f, 0.6f, 0.5f
        };

    public static Data.LevelId GetRandomPlausibleScenary()
    {
        //Check if Volcano can be active: When it is unlocked or enough coins picked
        int volcanoUnlocked;
        // The coin count must be strictly above 40; at exactly 40 the third level stays out.
        if (Blackboard.Instance.GetVolcanoUnlocked() || Blackboard.Instance.GetCoinsPick() > MIN_COINS_PICKED_VOLCANO)
            volcanoUnlocked = 1;
        else
            volcanoUnlocked = 0;
        // The integer Range excludes its maximum, so this yields level 0 or 1, or 0 to 2 when the
        // volcano condition holds.
        return (Data.LevelId)UnityEngine.Random.Range(0, 2 + volcanoUnlocked);
    }

    public static Zombie.ZombieType GetRandomZombie()
    {
        // Integer range, so types 0 to 5.
        return (Zombie.ZombieType)UnityEngine.Random.Range(0, 6);
    }

    public static Zombie.ZombieType GetRandomPlausibleZombie()
    {
        return (Zombie.ZombieType)UnityEngine.Random.Range(0, 6);
    }

    public static int GetRandomPlausibleAmountZombies(Zombie.ZombieType _type, Data.Id _weapon)
    {
        // The completed-mission count is capped at 100, so the base runs from 50 to 10050.
        float baseValue = 50 + 100 * Mathf.Min(100, Blackboard.Instance.GetNumberMissionsAcomplished());
        int ret;
        // Example: 2 missions gives a base of 250; with a zombie factor of 0.2 and a roll of 0.75,
        // 1 + (int)37.5 = 38.
        ret = 1 + (int)(UnityEngine.Random.Range(0.5f, 1.0f) * baseValue * AmountZombies[(int)_type]);
        // Rounds up to the next multiple of 100, 25 or 5 depending on size; an exact multiple
        // still moves up a full step (40 becomes 45), and values of 10 or less stay as they are.
        // Here 38 becomes 40.
        if (ret >= 1000)
            ret += 100 - ret % 100;
        else if (ret >= 100)
            ret += 25 - ret % 25;
        else if (ret > 10)
            ret += 5 - ret % 5;
        return ret;
    }

    public static int GetRandomPlausibleAmountZombiesKillingSpree(Data.Id _weapon)
    {
        float baseValue = 25 + 1.75f * Mathf.Min(100, Blackboard.Instance.GetNumberMissionsAcomplished());
        int ret;
        // Example: 20 missions gives 25 + 35 = 60; with effectiveness 0.5 that is 30, rounded
        // below to 35.
        ret = (int)(baseValue * WeaponEffectiveness[(int)_weapon]);
        if (ret >= 1000)
            ret += 100 - ret % 100;
        else if (ret >= 100)
            ret += 25 - ret % 25;
        else if (ret > 10)
            ret += 5 - ret % 5;
        return ret;
    }

    public static PickableItem.ItemType GetRandomItem()
    {
        // Overall odds are about 33% ammunition, 33.5% health and 33.5% no specific item, since
        // the second roll happens only after the first fails.
        if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.33f) return PickableItem.ItemType.Ammunition;
        if (UnityEngine.Random.Range(0.0f, 1.0f) < 0.5f) return PickableItem.ItemType.Health;
        return PickableItem.ItemType.None;
    }

    public static Data.Id GetRandomAvailableWeapon()
    {
        int i = 0;
        // Weapons occupy ids 12 to 18; same count-then-walk selection as for vehicles, returning
        // None when none is unlocked.
        for (int j = 12; j <= 18; j++)
            if (Blackboard.Instance.IsItemUnlocked((Data.Id)j))
                ++i;

        i = UnityEngine.Random.Range(0, i);

        for (int j = 12; j <= 18; j++)
            if (Blackboard.Instance.IsItemUnlocked((Data.Id)j))
            {
                --i;
                if (i < 0) return (Data.Id)j;
            }

        return Data.Id.None;
    }

    /// <summary>
    /// Picks the locked weapon with the lowest unlock price, first one on ties, and falls back to a
    /// random unlocked weapon when all are unlocked.
    /// </summary>
    public static Data.Id GetCheapestNotAvailableWeapon()
    {
        float minCost = float.MaxValue;
        Data.Id minWeapon = Data.Id.None;

        for (int j = 12; j < 19; j++)
            if (!Blackboard.Instance.IsItemUnlocked((Data.Id)j))
                if (Blackboard.Instance.CoinsForUnlockNoAttr((Data.Id)j) < minCost)
                {
                    minWeapon = (Data.Id)j;
                    minCost = Blackboard.Instance.CoinsForUnlockNoAttr(minWeapon);
                }

        if (minWeapon == Data.Id.None)
            return GetRandomAvailableWeapon();

        return minWeapon;
    }

    public static Mission.GameObjective CreateAmountsObjectiveSubcategory(Mission.GameObjective.ObjectiveType _objType, ObjectiveCategory _subA)
    {
        VehicleId vehicleId = VehicleId.None;
        Data.LevelId scenaryId = Data.LevelId.None;
        Zombie.ZombieType zombieType = Zombie.ZombieType.None;
        PickableItem.ItemType itemType = PickableItem.ItemType.None;
        Data.Id weaponType = Data.Id.None;
        bool oneKill = true;
        float distance = 0;
        int max = 0;

        //Case Category is not None then an additional category will be added as a constrain for instance "Kill 10 normal zombies in Highway"
        if (_subA == ObjectiveCategory.Vehicle)
        {
            vehicleId = GetRandomAvailableVehicle();
        }
        if (_subA == ObjectiveCategory.Scenario)
        {
            scenaryId = GetRandomPlausibleScenary();
        }
        if (_subA == ObjectiveCategory.ZombieType)
        {
            zombieType = GetRandomPlausibleZombie();
        }
        if (_subA == ObjectiveCategory.Weapon)
        {
            weaponType = GetRandomAvailableWeapon();
        }
        if (_subA == ObjectiveCategory.Item)
        {
            itemType = GetRandomItem();
        }
        // Column 8 is 0 for two rows, so those types never get oneKill, and 1 for another, which
        // sets it on nearly every roll.
        oneKill = UnityEngine.Random.Range(0.0f, 1.0f) < PostRequisites[(int)_objType, 8];
        switch (_objType)
        {
            case Mission.GameObjective.ObjectiveType.Killing: //This type let everything fix (weapon type is also a fix parameter there)
                max = GetRandomPlausibleAmountZombies(zombieType, weaponType);
                break;
            case Mission.GameObjective.ObjectiveType.KillingSpree: //weapon dependant
                max = GetRandomPlausibleAmountZombiesKillingSpree(weaponType);
                break;
            case Mission.GameObjective.ObjectiveType.ReachWave:
                // Example: 9 missions gives 2 + (int)6 = 8 waves; the cap makes 25 the maximum,
                // reached from about 133 missions.
                max = 2 + (int)Mathf.Min(23, 2 * Mathf.Pow(Blackboard.Instance.GetNumberMissionsAcomplished(), 0.5f));
                break;
            case Mission.GameObjective.ObjectiveType.GetItem:
                // Example with 4 missions: oneKill gives 7 + 60 = 67, otherwise 5 + (int)4.4 = 9.
                if (oneKill)
                    max = 7 + (int)Mathf.Min(475, 30 * Mathf.Pow(Blackboard.Instance.GetNumberMissionsAcomplished(), 0.5f));
                else
                    max = 5 + (int)Mathf.Min(30, 2.2f * Mathf.Pow(Blackboard.Instance.GetNumberMissionsAcomplished(), 0.5f));
                // With an item constraint the target halves before rounding, so 67 becomes 33 and
                // then 35.
                if (itemType != PickableItem.ItemType.None)
                    max /= 2;
                if (max >= 1000)
                    max += 100 - max % 100;
                else if (max >= 100)
                    max += 25 - max % 25;
                else if (max > 10)
                    max += 5 - max % 5;
                break;
        }
        Mission.GameObjective go = new Mission.GameObjective();

        go.SetObjective(_objType, max, vehicleId, scenaryId, zombieType, itemType, weaponType, oneKill, distance);
        return go;
    }

    public static Mission.GameObjective CreateNewMissionObjective()
    {
        Mission.GameObjective.ObjectiveType objType = MissionManager.RandomObjectiveType();
        ObjectiveCategory subA = MissionManager.RandomObjectiveSubCategory(objType);
        return CreateAmountsObjectiveSubcategory(objType, subA);
    }

    public static Mission CreateNewMission()
    {
        // Must come first: it sets totalMiss and the column 9 and 10 weights that the random
        // pickers read.
        RecalculateGeneratorTable();
        Mission retVal = new Mission();
        int i = 0;
        do
        {
            Mission.GameObjective go = CreateNewMissionObjective();
            bool ok = true;
            // Rejects an objective whose type is already in the mission, or whose phrase was
            // completed before.
            foreach (Mission.GameObjective insGO in retVal.objectives)
            {
                if (insGO.type == go.type)
                    ok = false;
            }
            if (Blackboard.Instance.IsMissionObjectivePreviouslyAcomplished(go.GetPhrase(true, false)))
                ok = false;
            ++i;
            // After 300 attempts every new objective is accepted, duplicates included, so the loop
            // always ends with three.
            if (ok || i > 300)
                retVal.objectives.Add(go);
        } while (retVal.objectives.Count < 3);
        return retVal;
    }

    public void CheckRulesMission()
    {
    }

    public static void RecalculateGeneratorTable()
    {
        totalMiss = 0;
        for (int i = 0; i < 4; i++)
        {
            // Example with 10 missions: the rows weigh 1.6, 0.3, 1.4 and 1.0, totalling 4.3; with
            // 0 missions the second row weighs 0 and its type cannot be drawn.
            PostRequisites[i, 9] = PreRequisites[i, 1] + PreRequisites[i, 0] * Blackboard.Instance.GetNumberMissionsAcomplished();
            PostRequisites[i, 10] = 0;
            for (int j = 3; j < 8; j++)
                PostRequisites[i, 10] += PreRequisites[i, j];
            totalMiss += PostRequisites[i, 9];
        }
    }

    void Awake()
    {
        instance = this;
        // Start repeats this lookup, so a Player-tagged object created after Awake but before
        // Start is still found.
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            vehicleTransform = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }

    public static Mission.GameObjective.ObjectiveType RandomObjectiveType()
    {
        // Roulette selection: subtracts row weights until the remainder is no longer positive. A
        // zero-weight row subtracts nothing and leaves a positive remainder positive, so it is
        // never chosen.
        float selector = UnityEngine.Random.Range(0.0f, totalMiss);
        int selectedIndex = -1;
        do
        {
            ++selectedIndex;
            selector -= PostRequisites[selectedIndex, 9];
        } while (selector > 0);
        return (Mission.GameObjective.ObjectiveType)selectedIndex;
    }

    public static ObjectiveCategory RandomObjectiveSubCategory(Mission.GameObjective.ObjectiveType _idxType)
    {
        float selector = UnityEngine.Random.Range(0.0f, PostRequisites[(int)_idxType, 10]);
        // Starting at 2 makes the first subtraction use column 3; subtracting 2 at the end maps
        // columns 3 to 7 onto Vehicle through Item, so Amount is never returned.
        int selectedIndex = 2;
        do
        {
            ++selectedIndex;
            selector -= PostRequisites[(int)_idxType, selectedIndex];
        } while (selector > 0);
        return (ObjectiveCategory)(selectedIndex - 2);
    }
    // Use this for initialization
    void Start()
    {
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null)
        {
            vehicleTransform = GameObject.FindGameObjectWithTag("Player").transform;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Returns early when no mission is active.
        if (Blackboard.Instance.Mission == null)
            return;

    }
}
