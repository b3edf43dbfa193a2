/*
 * Runs the garage scene. Awake caches the ad objects and Start hides them, picks either the
 * offerwall or banners from the ads-free purchase flag, plays the music, shows the saved vehicle
 * and fits its equipped items. SetVehicle turns on the entry of vehiclesList whose index equals
 * the VehicleId value and stores that vehicle's slot transforms in static fields. SetEquipment,
 * UpdatePositionSlots and meInvitasAAlgoArma read those fields, so a vehicle must be set before
 * they are called. The purchase methods change levels or unlocks in Blackboard, take credits or
 * coins, and raise onUpgradeBought.
 */
using UnityEngine;

public class GarageManager : MonoBehaviour 
{
	public AudioClip menuMusic;
	
	public PopUpInformation	messageDialog;
	public PopUpConfirmationUpgrade confirmationDialogUpgrade;
	public PopUpConfirmationUnlock confirmationDialogUnlock;
	
	public SpriteButton removeAdsButton;
	public PopUpRemoveAds removeAdsPopup;
	
	public CostManager costManager;
	
	public ItemSettings itemSettings;
	
	/// <summary>
	/// The index of each entry is the int value of a Data.VehicleId, and SetVehicle and
	/// UpdatePositionSlots match on that index.
	/// </summary>
	public GameObject[] vehiclesList;
	
	public GameObject[] frontalItemList;
	public GameObject[] lateralItemList;
	public GameObject[] weaponItemList;
	
	/// <summary>
	/// These slot transforms are shared by every instance and are null until SetVehicle or
	/// UpdatePositionSlots finds a matching vehicle index.
	/// </summary>
	public static Transform frontalWeaponSlot;
	public static Transform frontalSlot;
	public static Transform lateralRightSlot;
	public static Transform lateralLeftSlot;
	public static Transform weaponSlot;
	
	public static AdmobMelriDex admob;
	
	/// <summary>
	/// Found in Awake while still active, because GameObject.Find skips inactive objects and Start
	/// hides both.
	/// </summary>
	public static GameObject LoadingVideoGarage;
	public static GameObject popUpNoVideo;
	
	/// <summary>
	/// Set to true only once SetVehicle matches a vehicle index, and never set back to false.
	/// </summary>
	bool vehicleInitialized;
	/// <summary>
	/// Raised after each purchase or unlock that goes through, so listeners can refresh balances.
	/// </summary>
	public event System.Action onUpgradeBought = null;
	
	void Awake()
	{
		admob = GameObject.Find("AdsLibsAdmob").GetComponent<AdmobMelriDex>();
		LoadingVideoGarage = GameObject.Find ("LoadingVideo");
		popUpNoVideo = GameObject.Find ("PopUpNoVideo");
		
		Blackboard.Instance.EnableRegularGame();
	}

	// Use this for initialization
	void Start () 
	{
		LoadingVideoGarage.SetActive(false);
		popUpNoVideo.SetActive(false);
		// The flag is cleared right after use, so the cached interstitial shows only on the first
		// garage visit after the splash.
		if (AdmobMelriDex.vengoSplash)
		{
			admob.ShowCachedInterstitial();
			AdmobMelriDex.vengoSplash = false;
		}
		
		// Buyers of the ads-free option get only the offerwall with banners hidden, and everyone
		// else gets banners.
		if (Blackboard.Instance.GetAdsFreePurchased())
		{
			BurstlyBinding.StartOfferwall();
			BurstlyBinding.HideBanners();
		}
		else
		{
			BurstlyBinding.Start();
			BurstlyBinding.ShowBanners();
		}
		
		PlayMenuMusic();
		// The vehicle must come first, because SetEquipment reads the slot transforms that
		// SetVehicle stores.
		SetVehicle(Blackboard.Instance.GetCurrentVehicleId());
		ActivateItems(true);
		
		// If the inspector left this unassigned, it is looked up by object name.
		if (removeAdsButton == null) 
		{
			removeAdsButton = GameObject.Find("RemoveAds").GetComponent<SpriteButton>();
		}
		removeAdsPopup.Deactivate();
	}
	
	void OnEnable()
	{
		if (removeAdsButton != null) 
		{
			removeAdsButton.onTouch += RemoveAdsButtonTouch;
		}
		
		// Product data is requested again only when the store reports that it reconnected.
		if (Blackboard.Instance.ReconectToStore())
		{
			Blackboard.Instance.Store.RequestProductData(Blackboard.storeProductIds);
		}
	}
	
	void OnDisable()
	{
		if(removeAdsButton != null) 
		{
			removeAdsButton.onTouch -= RemoveAdsButtonTouch;
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		// The on-screen cursor is on exactly while a Moga controller instance exists.
		if (MogaController.Instance != null && !Cursor.Instance.CursorEnabled())
		{
			Cursor.Instance.Enable(true);
		}
		else if (MogaController.Instance == null && Cursor.Instance.CursorEnabled())
		{
			Cursor.Instance.Enable(false);
		}
		
		// The button is toggled only when its state disagrees with the purchase flag: a purchased
		// flag with a visible button hides it, and an unpurchased flag with a hidden button shows
		// it.
		if (removeAdsButton.gameObject.activeSelf == Blackboard.Instance.GetAdsFreePurchased())
		{
			Utils.SetActiveRecursively(removeAdsButton, !Blackboard.Instance.GetAdsFreePurchased());
		}
		
		// This runs every frame for as long as the ads-free option is not bought.
		if(!Blackboard.Instance.GetAdsFreePurchased())
		{
			BurstlyBinding.ShowBannersPostCloseOfferwall();
		}
		
	}
	
	/// <summary>
	/// Fits the items stored as selected for the given vehicle, while ActivateItems fits the
	/// current items. Everything is turned off first, so a false argument leaves no item visible.
	/// </summary>
	public void ActivateItemsSelected(Data.VehicleId vehicleId, bool _activate)
	{
		DeactivateAllItems();
		
		if (_activate)
		{
			SetEquipment(VehicleConfiguration.ItemSlot.Frontal, Blackboard.Instance.GetCurrentItemSelected(vehicleId, VehicleConfiguration.ItemSlot.Frontal));
			SetEquipment(VehicleConfiguration.ItemSlot.Lateral, Blackboard.Instance.GetCurrentItemSelected(vehicleId, VehicleConfiguration.ItemSlot.Lateral));
			SetEquipment(VehicleConfiguration.ItemSlot.Weapon, Blackboard.Instance.GetCurrentItemSelected(vehicleId, VehicleConfiguration.ItemSlot.Weapon));
		}
	}
	
	public void ActivateItems(bool _activate)
	{
		DeactivateAllItems();
		
		if (_activate)
		{
			SetEquipment(VehicleConfiguration.ItemSlot.Frontal, Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Frontal));
			SetEquipment(VehicleConfiguration.ItemSlot.Lateral, Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Lateral));
			SetEquipment(VehicleConfiguration.ItemSlot.Weapon, Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Weapon));
		}
	}
	
	void DeactivateAllItems()
	{
		foreach(GameObject itemObject in frontalItemList)
		{
			itemObject.SetActiveRecursively(false);
		}
		
		foreach(GameObject itemObject in lateralItemList)
		{
			itemObject.SetActiveRecursively(false);
		}
		
		foreach(GameObject itemObject in weaponItemList)
		{
			itemObject.SetActiveRecursively(false);
		}
	}
	
	public bool isVehicleEnabled()
	{
		return vehicleInitialized;
	}
	
	/// <summary>
	/// A locked vehicle is still shown but is not saved as the current one. The first pass turns on
	/// the matching entry and takes its slots, and the second turns off all others. If the id
	/// matches no index, every vehicle is hidden and the slot fields keep their old values.
	/// </summary>
	public void SetVehicle(Data.VehicleId _vehicle)
	{
		if (Blackboard.Instance.IsVehicleLocked(_vehicle) == false)
		{
			Blackboard.Instance.SetCurrentVehicleId(_vehicle);
		}
		
		for (int i = 0; i < vehiclesList.Length; ++i)
		{
			if ((int)_vehicle == i)
			{
				vehiclesList[i].SetActiveRecursively(true);
				frontalSlot = vehiclesList[i].transform.FindChild("FrontalSlot");
				frontalWeaponSlot = vehiclesList[i].transform.FindChild("FrontalWeaponSlot");
				lateralLeftSlot = vehiclesList[i].transform.FindChild("LateralSlot Left");
				lateralRightSlot = vehiclesList[i].transform.FindChild("LateralSlot Right");
				weaponSlot = vehiclesList[i].transform.FindChild("WeaponSlot");				
				
				vehicleInitialized=true;
			}	
		}
		for (int i = 0; i < vehiclesList.Length; ++i)
		{
			if ((int)_vehicle != i)
			{
				vehiclesList[i].SetActiveRecursively(false);
			}	
		}
	}
	
	/// <summary>
	/// Shows only the weapon object whose name equals id, moves it to the weapon slot and puts that
	/// name in the item title. Every other weapon is hidden, and weaponSlot must already be set.
	/// </summary>
	public void meInvitasAAlgoArma(string id)
	{
		string whichGO = id; // use name of plane/gameobject found in Blender
		
		Vector3 weaponPosition = Vector3.zero;
		Vector3 lateralLeftPosition = Vector3.zero;
		Vector3 lateralRightPosition = Vector3.zero;
		GameObject[] itemList = null;
		
		weaponPosition = weaponSlot.position;
		itemList = weaponItemList;
		
		if (itemList != null)
		{
			for (int i=0; i<itemList.Length; i++)
			{
				if (whichGO != itemList[i].name)
				{
					itemList[i].SetActiveRecursively(false);
				}
			}
			
			for (int i=0; i<itemList.Length; i++)
			{
				if (whichGO == itemList[i].name)
				{
					itemList[i].transform.position = weaponPosition;
					itemList[i].SetActiveRecursively(true);
					
					ItemSelectionMenu.itemTitle.SetText(whichGO.ToString());
				}
			}
		}
	}
	
	/// <summary>
	/// Turns the item id into an object name and shows the matching object in the given slot's list
	/// while hiding the rest. If no object has that name, the whole list stays hidden.
	/// </summary>
	public void SetEquipment(VehicleConfiguration.ItemSlot _slot, Data.Id _item)
	{
		string whichGO = Data.GetItemResourceName(_item);; // use name of plane/gameobject found in Blender
		
		Vector3 itemPosition = Vector3.zero;
		Vector3 lateralLeftPosition = Vector3.zero;
		Vector3 lateralRightPosition = Vector3.zero;
		GameObject[] itemList = null;		
		
		switch(_slot)
		{
			case VehicleConfiguration.ItemSlot.Frontal:
				itemPosition = frontalSlot.position;
				// The frontal machine gun sits at its own slot, while every other frontal item
				// uses the general frontal slot.
				if(_item == Data.Id.FrontalMachineGun) 
				{
					itemPosition = frontalWeaponSlot.position;
				}
				itemList = frontalItemList;
				break;
				
			// Lateral items are placed as a pair: their children named "Left" and "Right" go to
			// the two side slots on their own.
			case VehicleConfiguration.ItemSlot.Lateral:
				lateralLeftPosition = lateralLeftSlot.position;
				lateralRightPosition = lateralRightSlot.position;
				itemList = lateralItemList;
				break;
				
			case VehicleConfiguration.ItemSlot.Weapon:
				itemPosition = weaponSlot.position;
				itemList = weaponItemList;
				break;
		}
		
		if (itemList != null)
		{
			// Hiding runs as a full pass before showing, so if several objects share the name, all
			// of them end up visible.
			for (int i=0; i<itemList.Length; i++)
			{
				if (whichGO != itemList[i].name)
				{
					itemList[i].SetActiveRecursively(false);
				}
			}
			
			for (int i=0; i<itemList.Length; i++)
			{
				if (whichGO == itemList[i].name)
				{
					if (_slot == VehicleConfiguration.ItemSlot.Lateral)
					{
						itemList[i].transform.FindChild("Left").position = lateralLeftPosition;
						itemList[i].transform.FindChild("Right").position = lateralRightPosition;
					}
					else
					{
						itemList[i].transform.position = itemPosition;
					}
					
					itemList[i].SetActiveRecursively(true);
				}
			}
		}
	}
	
	/// <summary>
	/// Takes the slot transforms of the given vehicle without changing which vehicle is active,
	/// then moves the current items onto them. Slots for which the current item is None are
	/// skipped.
	/// </summary>
	public void UpdatePositionSlots(Data.VehicleId _vehicle)
	{
		for (int i = 0; i < vehiclesList.Length; ++i)
		{
			if ((int)_vehicle == i)
			{
				weaponSlot = vehiclesList[i].transform.FindChild("WeaponSlot");
				frontalSlot = vehiclesList[i].transform.FindChild("FrontalSlot");
				frontalWeaponSlot = vehiclesList[i].transform.FindChild("FrontalWeaponSlot");
				lateralLeftSlot = vehiclesList[i].transform.FindChild("LateralSlot Left");
				lateralRightSlot = vehiclesList[i].transform.FindChild("LateralSlot Right");
			}
		}
		
		Data.Id backWeapon = Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Weapon);
		if(backWeapon != Data.Id.None)
		{
			Vector3 itemPosition = Vector3.zero;
			itemPosition = weaponSlot.position;
			
			string itemCode = Data.GetItemResourceName(backWeapon);
			for (int i=0; i<weaponItemList.Length; i++)
			{
				if (itemCode == weaponItemList[i].name)
				{
					// The weapon is moved by Transform.Translate with the offset between its
					// position and the slot, while frontal and lateral items below have their
					// positions set directly.
					weaponItemList[i].transform.Translate(itemPosition - weaponItemList[i].transform.position);
				}
			}
		}
		
		Data.Id frontItem = Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Frontal);
		if(frontItem != Data.Id.None)
		{
			Vector3 itemPosition = Vector3.zero;
			if(frontItem == Data.Id.FrontalMachineGun) 
			{
				itemPosition = frontalWeaponSlot.position;
			}
			else
			{
				itemPosition = frontalSlot.position;
			}
			
			string itemCode = Data.GetItemResourceName(frontItem);
			for (int i=0; i<frontalItemList.Length; i++)
			{
				if (itemCode == frontalItemList[i].name)
				{
					frontalItemList[i].transform.position = itemPosition;
				}
			}
		}
		
		Data.Id lateralItem = Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Lateral);
		if(lateralItem != Data.Id.None)
		{
			Vector3 lateralLeftPosition = Vector3.zero;
			lateralLeftPosition = lateralLeftSlot.position;
			
			Vector3 lateralRightPosition = Vector3.zero;
			lateralRightPosition = lateralRightSlot.position;
			
			string itemCode = Data.GetItemResourceName(lateralItem);
			for (int i=0; i<lateralItemList.Length; i++)
			{
				if (itemCode == lateralItemList[i].name)
				{
					lateralItemList[i].transform.FindChild("Left").position = lateralLeftPosition;
					lateralItemList[i].transform.FindChild("Right").position = lateralRightPosition;
				}
			}
		}
	}
	
	/// <summary>
	/// Reactivates the five slot objects of the vehicle last set, so every slot field must be
	/// non-null.
	/// </summary>
	public void ReactiveEquipment()
	{
		frontalSlot.gameObject.SetActiveRecursively(true);
		frontalWeaponSlot.gameObject.SetActiveRecursively(true);
		lateralLeftSlot.gameObject.SetActiveRecursively(true);
		lateralRightSlot.gameObject.SetActiveRecursively(true);
		weaponSlot.gameObject.SetActiveRecursively(true);
	
	}
	
	/// <summary>
	/// Allows an upgrade only for the health, ammunition and handling attributes, only below
	/// MAX_ITEM_LEVEL, and only when a cost exists. The balance check then rejects it only when
	/// both currencies fall short.
	/// </summary>
	public bool IsStatUpgradeAllowed(Data.Id _stat, Data.VehicleId _vehicle)
	{
		bool ret = false;
		CostManager.LevelCost cost = null;
		
		switch(_stat)
		{
			case Data.Id.HealthAttribute :
			{
				cost = costManager.GetItemAttrLevelCost(_stat, _vehicle, Blackboard.Instance.GetCurrentLifeLevel());
				if(Blackboard.Instance.GetCurrentLifeLevel() < Blackboard.MAX_ITEM_LEVEL)
				{
					ret = true;
				}
			}
			break;
			
			case Data.Id.AmmunitionAttribute :
			{
				cost = costManager.GetItemAttrLevelCost(_stat, _vehicle, Blackboard.Instance.GetCurrentAmmunitionLevel());
				if(Blackboard.Instance.GetCurrentAmmunitionLevel() < Blackboard.MAX_ITEM_LEVEL)
				{
					ret = true;
				}
			}
			break;
			
			case Data.Id.HandlingAttribute :
			{
				cost = costManager.GetItemAttrLevelCost(_stat, _vehicle, Blackboard.Instance.GetCurrentHandlingLevel());
				if(Blackboard.Instance.GetCurrentHandlingLevel() < Blackboard.MAX_ITEM_LEVEL)
				{
					ret = true;
				}
			}
			break;
			
			default :
			{
				ret = false;
			}
			break;
		}
		
		if(cost != null && ret == true)
		{
			// Example: with 5 credits against a cost of 10 and 100 coins against a cost of 50, the
			// upgrade stays allowed because one currency covers it.
			if (Blackboard.Instance.GetCreditsCount() < cost.creditsCost && Blackboard.Instance.GetCoinsCount() < cost.coinsCost)
			{
				ret = false;
			}
		}
		else
		{
			ret = false;
		}
		
		return ret;
	}

	/// <summary>
	/// The cost is read at the current level before the level goes up, so the price paid is that of
	/// the level being bought. Only the currency chosen by withCredits is charged, and the game is
	/// saved afterwards.
	/// </summary>
	public void UpgradeStat(Data.Id _stat, Data.VehicleId _vehicle, bool withCredits)
	{
		if(IsStatUpgradeAllowed(_stat, _vehicle))
		{
			CostManager.LevelCost cost = null;
			switch(_stat)
			{
				case Data.Id.HealthAttribute:
				{
					cost = costManager.GetItemAttrLevelCost(Data.Id.HealthAttribute, _vehicle, Blackboard.Instance.GetCurrentLifeLevel());
					Blackboard.Instance.IncreaseCurrentLifeLevel();
				}
				break;
				
				case Data.Id.AmmunitionAttribute:
				{
					cost = costManager.GetItemAttrLevelCost(_stat, _vehicle, Blackboard.Instance.GetCurrentAmmunitionLevel());
					Blackboard.Instance.IncreaseCurrentAmmunitionLevel();
				}
				break;
				
				case Data.Id.HandlingAttribute:
				{
					cost = costManager.GetItemAttrLevelCost(_stat, _vehicle, Blackboard.Instance.GetCurrentHandlingLevel());
					Blackboard.Instance.IncreaseCurrentHandlingLevel();
				}
				break;
			}
			
			if (cost != null)
			{
				if(withCredits)
				{
					Blackboard.Instance.DecreaseCreditsCount(cost.creditsCost);
				}
				else
				{
					Blackboard.Instance.DecreaseCoinsCount(cost.coinsCost);
				}
				
				if(onUpgradeBought != null)
				{
					onUpgradeBought();
				}
				
				Blackboard.Instance.SaveGame();
			}
		}
	}
	
	/// <summary>
	/// This runs no allowed check. The level goes up even when no cost is found, but the charge,
	/// the event and the save happen only when a cost exists.
	/// </summary>
	public void UpgradeItemNoAttr(Data.Id _item, bool withCredits)
	{
		int nextLevel = Blackboard.Instance.GetItemLevel(_item);
		CostManager.LevelCost cost = costManager.GetItemNoAttrLevelCost(_item, nextLevel);
		Blackboard.Instance.IncreaseItemNoAttrLevel(_item);
		
		if(cost != null)
		{
			if(withCredits)
			{
				Blackboard.Instance.DecreaseCreditsCount(cost.creditsCost);
			}
			else
			{
				Blackboard.Instance.DecreaseCoinsCount(cost.coinsCost);
			}
			
			if(onUpgradeBought != null)
			{
				onUpgradeBought();
			}
			
			Blackboard.Instance.SaveGame();
		}
	}
	
	/// <summary>
	/// Attribute prices depend on the current vehicle and that attribute's level, and any other
	/// item is priced by its own level with no vehicle.
	/// </summary>
	public CostManager.LevelCost GetUpgradeItemCost(Data.Id _item)
	{
		int level = 0;
		bool isAttr = true;
		
		switch(_item)
		{
			case Data.Id.HealthAttribute:
				level = Blackboard.Instance.GetCurrentLifeLevel();
				break;
				
			case Data.Id.HandlingAttribute:
				level = Blackboard.Instance.GetCurrentHandlingLevel();
				break;
				
			case Data.Id.AmmunitionAttribute:
				level = Blackboard.Instance.GetCurrentAmmunitionLevel();
				break;
				
			default:
				level = Blackboard.Instance.GetItemLevel(_item);
				isAttr = false;
				break;
		}
		
		// Both lookups use the current level, which is the same level the upgrade methods charge
		// for.
		CostManager.LevelCost costLevel = (isAttr) ? costManager.GetItemAttrLevelCost(_item, Blackboard.Instance.GetCurrentVehicleId(), level) : costManager.GetItemNoAttrLevelCost(_item, level);
		return costLevel;
	}
	
	public CostManager.LevelCost GetVehicleCost(Data.VehicleId _vehicleId)
	{
		return costManager.GetVehicleCost(_vehicleId);
	}
	
	/// <summary>
	/// The vehicle is unlocked before it is charged for, and the game is not saved here.
	/// </summary>
	public void UnlockVehicle(Data.VehicleId _vehicleId, bool withCredits)
	{
		if(_vehicleId != Data.VehicleId.None)
		{
			Blackboard.Instance.UnlockVehicle(_vehicleId);
			
			CostManager.LevelCost cost = GetVehicleCost(_vehicleId);
			
			if(withCredits)
			{
				Blackboard.Instance.DecreaseCreditsCount(cost.creditsCost);
			}
			else
			{
				Blackboard.Instance.DecreaseCoinsCount(cost.coinsCost);
			}
			
			if(onUpgradeBought != null)
			{
				onUpgradeBought();
			}
		}
	}
	
	/// <summary>
	/// Unlock prices come from Blackboard rather than CostManager, and none of the four unlock
	/// methods saves the game.
	/// </summary>
	public void UnlockItemNoAttrWithCoins(Data.Id _item)
	{
		if(_item != Data.Id.None)
		{
			Blackboard.Instance.UnlockItem(_item);
			int cost = Blackboard.Instance.CoinsForUnlockNoAttr(_item);
			Blackboard.Instance.DecreaseCoinsCount(cost);
			
			if(onUpgradeBought != null)
			{
				onUpgradeBought();
			}
		}
	}
	
	public void UnlockItemNoAttrWithCredits(Data.Id _item)
	{
		if(_item != Data.Id.None)
		{
			Blackboard.Instance.UnlockItem(_item);
			int cost = Blackboard.Instance.CreditsForUnlockNoAttr(_item);
			Blackboard.Instance.DecreaseCreditsCount(cost);
			
			if(onUpgradeBought != null)
			{
				onUpgradeBought();
			}
		}
	}
	
	public void UnlockItemAttrWithCoins(Data.Id _item, Data.VehicleId _vehicle)
	{
		if(_item != Data.Id.None)
		{
			Blackboard.Instance.UnlockItem(_item);
			int cost = Blackboard.Instance.CoinsForUnlockAttr(_item, _vehicle);
			Blackboard.Instance.DecreaseCoinsCount(cost);
			
			if(onUpgradeBought != null)
			{
				onUpgradeBought();
			}
		}
	}
	
	public void UnlockItemAttrWithCredits(Data.Id _item, Data.VehicleId _vehicle)
	{
		if(_item != Data.Id.None)
		{
			Blackboard.Instance.UnlockItem(_item);
			int cost = Blackboard.Instance.CreditsForUnlockAttr(_item, _vehicle);
			Blackboard.Instance.DecreaseCreditsCount(cost);
			
			if(onUpgradeBought != null)
			{
				onUpgradeBought();
			}
		}
	}

	/// <summary>
	/// Any open confirmation dialog is closed first, so only the message dialog is left showing.
	/// </summary>
	public void ShowMessageDialog(string _title, string _message, InputManager _modalCameraInput)
	{
		if (confirmationDialogUpgrade.gameObject.active)
		{
			confirmationDialogUpgrade.Deactivate();
		}
		
		if (confirmationDialogUnlock.gameObject.active)
		{
			confirmationDialogUnlock.Deactivate();
		}
		
		messageDialog.Activate(_title, _message, false, _modalCameraInput);
	}
	
	/// <summary>
	/// Only plays when music is enabled, at volume 0.4.
	/// </summary>
	public void PlayMenuMusic() 
	{
		if (Blackboard.Instance.IsMusicOn())
		{
			MusicManager.Instance.setVolume(0.4f);
			MusicManager.Instance.playMusic(menuMusic, true, 0.25f, true);
		}
	}
	
	void RemoveAdsButtonTouch(DeviceInput _touchInfo, GameObject button)
	{
		// The shake ignores the time scale, so it still runs while the game is paused.
		iTween.ShakeScale(button, iTween.Hash("x", 0.2F, "y", 0.2F, "z", 0.2F, "time", 0.5F, "ignoretimescale", true));
		MainMenu mainMenu = FindObjectOfType(typeof(MainMenu)) as MainMenu;
		// The mission panel is hidden only if a MainMenu exists in the scene.
		if(mainMenu != null)
		{
			mainMenu.HideMission();
		}
		
		removeAdsPopup.Activate();
	}
}
