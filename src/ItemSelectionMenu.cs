/*
 * Drives a garage screen where the player browses one category of vehicle gear at a time (weapons,
 * front items, lateral items or attributes), sees the item's stats, and pays with credits or coins
 * to unlock or upgrade it. Show picks the ordered id array for a MenuMode and calls equipar.
 * equipar records the position in that array, passes non-attribute items to GarageManager, draws
 * stats through UpdateItemStatistics and sets the price, colour and position of the two payment
 * buttons. The arrow handlers step currentListIndex and Bucle wraps it before calling equipar
 * again, while the purchase handlers spend and then redraw through UpdateItemData. Three static
 * flags written by equipar and UpdateItemData are read every frame by Update and by the coins
 * handler to decide how the coins button and its overlays look.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using PickableItems = Assets.Code.Game.PickableItems;

public class ItemSelectionMenu : MonoBehaviour
{
	/// <summary>
	/// Set true when the selected unlocked item is at MAX_ITEM_LEVEL. While it is true, Update
	/// shows "Comprado" and deactivates the coins button. equipar resets it to false on every
	/// selection.
	/// </summary>
	public static bool flagFull = false;
	/// <summary>
	/// True when the coins on hand are below the shown coins cost. Update then hides the coins
	/// button's mesh and shows rellenoBoton, but leaves its collider alone, so touches still reach
	/// HandleCoinsButtononTouch.
	/// </summary>
	public static bool flagDesactivo = false;
	/// <summary>
	/// Set only by equipar, together with flagDesactivo, and cleared on each equipar. While true,
	/// HandleCoinsButtononTouch returns after logging, so a coins touch does no purchase.
	/// UpdateItemData never changes it.
	/// </summary>
	public static bool muestroShop = false;

	/// <summary>
	/// Cycle order for Weapons mode. currentListIndex is a position in whichever of these four
	/// arrays Show assigned to currentList.
	/// </summary>
	private static Data.Id[] weaponOrder = new[]{
		Data.Id.MachineGun,
		Data.Id.Shotgun,
		Data.Id.GrenadeLauncher,
		Data.Id.Gatling,
		Data.Id.RocketLauncher,
		Data.Id.Railgun,
		Data.Id.FlameThrower
	};

	private static readonly Data.Id[] frontOrder = new[]
	{
		Data.Id.FrontalSteelWall,
		Data.Id.FrontalSpikes,
		Data.Id.FrontalBlades,
		Data.Id.FrontalMachineGun
	};

	private static readonly Data.Id[] lateralOrder = new[]
	{
		Data.Id.LateralSteelWall,
		Data.Id.LateralSpikes,
		Data.Id.LateralBlades,
		Data.Id.LateralElectricPulse,
		Data.Id.LateralLightning
	};

	/// <summary>
	/// Attribute order. Show always opens this mode on HealthAttribute, whatever was selected
	/// before.
	/// </summary>
	private static Data.Id[] attributeOrder = new[]
	{
		Data.Id.HealthAttribute,
		Data.Id.AmmunitionAttribute,
		Data.Id.HandlingAttribute
	};

	public MainMenu mainMenu;

	/// <summary>
	/// None is the starting mode. The arrow handlers ignore input while the mode is None, and
	/// GetCurrentScrollbar returns null for both None and Weapons.
	/// </summary>
	public enum MenuMode
	{
		Weapons = 0,
		FrontItems = 1,
		LateralItems = 2,
		Attributes = 3,
		None = 4,
	}

	public GameObject fondoEstadisticas;
	/// <summary>
	/// These static references are assigned by Awake, so with more than one instance they hold the
	/// objects found by the last Awake to run.
	/// </summary>
	public static BravoTextEx2D itemTitle;
	public static BravoTextEx2D itemTitle2;
	public static GameObject itemDescription;
	public static Transform rootWeapons;

	private Transform rootFront;
	private Transform rootLateral;
	private Transform rootAttribute;

	private GameObjectScaleList currentActiveList;
	private UpgradeBar upgradeBar;

	private GameObject gearsLeftToUnlock;

	private SpriteButton creditsButton;
	public static SpriteButton coinsButton;

	private exSpriteFont creditsButtonText;
	private exSpriteFont coinsButtonText;
	private exSpriteFont gearsLeftText;

	private GarageManager manager;

	/// <summary>
	/// Chooses the scrollbar, the stat layout and the purchase path. It changes only through Show.
	/// </summary>
	private MenuMode currentMenuMode = MenuMode.None;

	/// <summary>
	/// Slot passed to SetEquipment and SetCurrentItem. In Attributes mode Show leaves it as it was
	/// for the previous mode.
	/// </summary>
	private VehicleConfiguration.ItemSlot currentItemSlot = VehicleConfiguration.ItemSlot.Weapon;

	private int selectedItemIndex = -1;

	/// <summary>
	/// Written only by UpdateItemStatistics. All three purchase handlers act on this id, so they
	/// target whichever item was last drawn.
	/// </summary>
	private Data.Id selectedItemId;

	private GameObjectScaleList prevActiveList;

	private GameObject showFirsUpgrade;
	private ToggleSpriteButton carSelectedPicture;

	public SpriteButton moveLeft2;
	public SpriteButton moveRight2;

	public static exSpriteFont ItemLabel;
	/// <summary>
	/// Keyed by the strings that StatsData.GetIcon returns. updateIcon indexes both dictionaries
	/// with the same key, so the two key sets must match.
	/// </summary>
	Dictionary<string, GameObject> icons = new Dictionary<string, GameObject>();
	Dictionary<string, GameObject> iconsDescriptions = new Dictionary<string, GameObject>();

	GameObject VehicleStats;
	GameObject WeaponStats;
	GameObject EquipStats;
	GameObject AttrStats;
	private exSpriteFont Stat1;
	private exSpriteFont Stat2;
	private exSpriteFont Stat3;
	private exSpriteFont Stat1n;
	private exSpriteFont Stat2n;
	private exSpriteFont Stat3n;
	exSpriteFont DañoText;
	exSpriteFont DañoImpactoText;
	exSpriteFont VidaText;
	exSpriteFont ManejoText;
	exSpriteFont MunicionText;
	StatsBar Barra1;
	StatsBar Barra2;
	StatsBar Barra3;
	StatsBar BarraVerde1;
	StatsBar BarraVerde2;
	StatsBar BarraVerde3;
	GameObject BarraFondo1;
	GameObject BarraFondo2;
	GameObject BarraFondo3;

	GameObject descriptionsRoot;
	GameObject VidaDescripcionText;
	GameObject ManejoDescripcionText;
	GameObject MunicionDescripcionText;

	public static string nombreArma2;
	public static SpriteButton comprado;
	public static SpriteButton rellenoBoton;

	public GameObject vida;
	public GameObject municion;
	public GameObject manejo;

	public ParticleSystem coinsParticles;
	public AudioClip sonidoTaladro;

	Color myColor = new Color32(3,71,105,255);

	/// <summary>
	/// Shows or hides the ShowFirstUpgrade object and all its children.
	/// </summary>
	public void ShowFirstUpgrade(bool _show)
	{
		showFirsUpgrade.SetActiveRecursively(_show);
	}

	/// <summary>
	/// Caches every scene reference by name. fondoEstadisticas is switched on first because
	/// GameObject.Find only returns active objects, and several lookups live under it; it is
	/// switched off again at the end. transform.FindChild also finds inactive children, so those
	/// lookups do not depend on this. A missing name makes the following GetComponent or
	/// .gameObject call throw.
	/// </summary>
	void Awake()
	{
		fondoEstadisticas.SetActive(true);

		rootWeapons = transform.FindChild ("ListWeapon");
		rootFront = transform.FindChild ("ListFront");
		rootLateral = transform.FindChild ("ListLateral");
		rootAttribute = transform.FindChild ("ListAttributes");
		gearsLeftToUnlock = transform.FindChild ("GearsLeft").gameObject;
		gearsLeftText = gearsLeftToUnlock.transform.FindChild ("Text").GetComponent<exSpriteFont> ();
		// This path lookup needs FondoEstadisticas to be active, which the first line of Awake
		// ensures.
		itemTitle = GameObject.Find ("FondoEstadisticas/ItemName").GetComponent<BravoTextEx2D> ();
		itemTitle2 = GameObject.Find ("ItemName2").GetComponent<BravoTextEx2D> ();
		upgradeBar = transform.FindChild ("UpgradeBar").GetComponent<UpgradeBar> ();
		upgradeBar.gameObject.SetActive (false);
		creditsButton = transform.FindChild ("CreditsButton").GetComponent<SpriteButton> ();
		creditsButtonText = creditsButton.transform.FindChild ("Text").GetComponent<exSpriteFont> ();
		coinsButton = transform.FindChild ("CoinsButton").GetComponent<SpriteButton> ();
		coinsButtonText = coinsButton.transform.FindChild ("Text").GetComponent<exSpriteFont> ();
		carSelectedPicture = transform.FindChild ("AttributeCar").GetComponent<ToggleSpriteButton> ();
		// FindObjectOfType returns an active GarageManager or null. All purchase and equip calls
		// go through this reference.
		manager = FindObjectOfType (typeof(GarageManager)) as GarageManager;

		prevActiveList = null;
		showFirsUpgrade = transform.FindChild ("ShowFirstUpgrade").gameObject;
		mainMenu = FindObjectOfType(typeof(MainMenu)) as MainMenu;
		itemTitle2.gameObject.SetActive (false);
		currentListIndex = 0;

		VehicleStats = GameObject.Find("Vehicle");
		WeaponStats = GameObject.Find("Weapon");
		EquipStats = GameObject.Find("Equipable");
		AttrStats = GameObject.Find ("Attributes");
		Stat1 = GameObject.Find ("Stat1").GetComponent<exSpriteFont>();
		Stat2 = GameObject.Find ("Stat2").GetComponent<exSpriteFont>();
		Stat3 = GameObject.Find ("Stat3").GetComponent<exSpriteFont>();
		Stat1n = GameObject.Find ("Stat1+").GetComponent<exSpriteFont>();
		Stat2n = GameObject.Find ("Stat2+").GetComponent<exSpriteFont>();
		Stat3n = GameObject.Find ("Stat3+").GetComponent<exSpriteFont>();
		Barra1 = GameObject.Find ("Barra1").GetComponent<StatsBar>();
		Barra2 = GameObject.Find ("Barra2").GetComponent<StatsBar>();
		Barra3 = GameObject.Find ("Barra3").GetComponent<StatsBar>();
		BarraVerde1 = GameObject.Find ("BarraVerde1").GetComponent<StatsBar>();
		BarraVerde2 = GameObject.Find ("BarraVerde2").GetComponent<StatsBar>();
		BarraVerde3 = GameObject.Find ("BarraVerde3").GetComponent<StatsBar>();
		BarraFondo1 = GameObject.Find ("BarraFondo1");
		BarraFondo2 = GameObject.Find ("BarraFondo2");
		BarraFondo3 = GameObject.Find ("BarraFondo3");
		DañoText = EquipStats.transform.FindChild ("Daño").GetComponent<exSpriteFont>();
		DañoImpactoText = EquipStats.transform.FindChild ("DañoImpacto").GetComponent<exSpriteFont>();

		VidaText = AttrStats.transform.FindChild ("Vida").GetComponent<exSpriteFont>();
		ManejoText = AttrStats.transform.FindChild ("Manejo").GetComponent<exSpriteFont>();
		MunicionText = AttrStats.transform.FindChild ("Municion").GetComponent<exSpriteFont>();

		// The keys here must be the strings StatsData.GetIcon returns, or updateIcon throws when
		// it looks them up.
		icons["bullets"] = GameObject.Find("BalasIcon");
		icons["burning"] = GameObject.Find("QuemaduraIcon");
		icons["repulse"] = GameObject.Find("RepulsarIcon");
		icons["radius"] = GameObject.Find("ExplosionIcon");

		iconsDescriptions["bullets"] = GameObject.Find("DispersionDesc");
		iconsDescriptions["burning"] = GameObject.Find("QuemaduraDesc");
		iconsDescriptions["repulse"] = GameObject.Find("RepulsionDesc");
		iconsDescriptions["radius"] = GameObject.Find("ExplosionDesc");


		descriptionsRoot = GameObject.Find("DescripcionRoot");
		GameObject descripcionMejoras = GameObject.Find("DescripcionMejoras");
		VidaDescripcionText = descripcionMejoras.transform.FindChild("TextoVida").gameObject;
		ManejoDescripcionText = descripcionMejoras.transform.FindChild("TextoManejo").gameObject;
		MunicionDescripcionText = descripcionMejoras.transform.FindChild("TextoMunicion").gameObject;


		// Kept hidden until an attribute is selected, because only UpdateItemStatisticsAttributes
		// switches one of them on.
		VidaDescripcionText.SetActive(false);
		ManejoDescripcionText.SetActive(false);
		MunicionDescripcionText.SetActive(false);

		fondoEstadisticas.SetActive(false);

		// Hidden at start; afterwards Update sets both overlays every frame from flagFull and
		// flagDesactivo.
		comprado = GameObject.Find("Comprado").GetComponent<SpriteButton>();
		comprado.gameObject.SetActive(false);

		rellenoBoton = GameObject.Find("RellenoBoton").GetComponent<SpriteButton>();
		rellenoBoton.gameObject.SetActive(false);

	}

	/// <summary>
	/// Start runs after Awake has cached everything, then hides the menu. Show does not reactivate
	/// the GameObject itself.
	/// </summary>
	public void Start ()
	{
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Sets the mode, chooses the item array and slot, and selects the item that is currently
	/// equipped. _idxItem is not read. For MenuMode.None no case runs, so currentList keeps its
	/// previous value and nothing is redrawn.
	/// </summary>
	public void Show (MenuMode menuMode, int _idxItem = -1)
	{
		currentMenuMode = menuMode;
		var gameState = Blackboard.Instance.gameState;

		switch (menuMode) 
		{
			case MenuMode.Weapons:
				currentList = weaponOrder;
				currentItemSlot = VehicleConfiguration.ItemSlot.Weapon;
				// If this id is Data.Id.None, equipar falls back to the first entry of
				// weaponOrder.
				equipar(gameState.vehicleDataList[gameState.currentVehicleIndex].configuration.currentWeapon);
				break;

			case MenuMode.FrontItems:
				currentList = frontOrder;
				currentItemSlot = VehicleConfiguration.ItemSlot.Frontal;
				equipar(gameState.vehicleDataList[gameState.currentVehicleIndex].configuration.currentFrontal);
				break;

			case MenuMode.LateralItems:
				currentList = lateralOrder;
				currentItemSlot = VehicleConfiguration.ItemSlot.Lateral;
				equipar(gameState.vehicleDataList[gameState.currentVehicleIndex].configuration.currentLateral);
				break;

			case MenuMode.Attributes:
				currentList = attributeOrder;
				// currentItemSlot is not touched here, which is harmless because the attribute
				// paths never call SetEquipment.
				equipar(Data.Id.HealthAttribute);
				break;
		}
	}
	/// <summary>
	/// Scans the buttons of the current category's scrollbar and refreshes the "Locked" overlay of
	/// the button whose id matches unlockItemId. Each child name has its first six characters
	/// ("Button") removed and the rest is mapped through Data.GetItemId. In Weapons mode there is
	/// no scrollbar, so it returns without doing anything.
	/// </summary>
	void unlockItem(Data.Id unlockItemId)
	{
		var currentScrollbar = GetCurrentScrollbar();
		if(currentScrollbar == null)
		{
			return;
		}

		var container = currentScrollbar.transform.FindChild("Viewport/Content");

		for(int i = 0; i < container.childCount; i++)
		{
			var child = container.GetChild(i);
			string itemName = child.name.Substring("Button".Length);

			Data.Id itemId = Data.GetItemId(itemName);

			if(itemId != unlockItemId)
			{
				continue;
			}

			bool unlocked = Blackboard.Instance.IsItemUnlocked(itemId);
			
			// A button with no "Locked" child makes FindChild return null and .gameObject throw.
			// That error is logged here and the scan continues with the next child.
			try
			{
				child.transform.FindChild("Locked").gameObject.SetActive(!unlocked);
			}
			catch (Exception)
			{
				Debug.LogError("Error al obtener hijo 'Locked' del button " + itemId);
			}
		}
	}

	/// <summary>
	/// Returns the scrollbar for the front, lateral and attribute modes. Weapons and None give
	/// null, which unlockItem treats as nothing to refresh.
	/// </summary>
	private GameObject GetCurrentScrollbar()
	{
		GameObject currentScrollbar = null;

		switch(currentMenuMode)
		{
			case MenuMode.FrontItems:
				currentScrollbar = GameObject.Find("ScrollBarFrontal");
				break;

			case MenuMode.LateralItems:
				currentScrollbar = GameObject.Find("ScrollBarLateral");
				break;

			case MenuMode.Attributes:
				currentScrollbar = GameObject.Find("ScrollBarAtributos");
				break;
		}

		return currentScrollbar;
	}

	/// <summary>
	/// Deactivates the menu and all its children, which also triggers OnDisable and removes the
	/// touch handlers.
	/// </summary>
	public void Hide ()
	{
		gameObject.SetActiveRecursively (false);
	}

	/// <summary>
	/// Awake runs before OnEnable, so the cached buttons are already set. The null checks cover the
	/// inspector-assigned arrows. OnDisable removes the same handlers, so repeated hide and show
	/// cycles do not stack duplicate subscriptions.
	/// </summary>
	void OnEnable ()
	{
		if (creditsButton != null)
			creditsButton.onTouch += HandleCreditsButtononTouch;

		if(coinsButton != null)
			coinsButton.onTouch += HandleCoinsButtononTouch;

		if (moveLeft2 != null)
			moveLeft2.onTouch += MoveLeft2Touch;

		if (moveRight2 != null)
			moveRight2.onTouch += MoveRight2Touch;

	}

	void OnDisable ()
	{
		if (creditsButton != null)
			creditsButton.onTouch -= HandleCreditsButtononTouch;

		if(coinsButton != null)
			coinsButton.onTouch -= HandleCoinsButtononTouch;
		
		if (moveLeft2 != null)
			moveLeft2.onTouch -= MoveLeft2Touch;
		
		if (moveRight2 != null)
			moveRight2.onTouch -= MoveRight2Touch;
	}


	/// <summary>
	/// Buys for selectedItemId along the same path as the coins handler, passing false where the
	/// credits handler passes true. It runs no affordability check, effects or analytics, and then
	/// redraws through UpdateItemData. A locked attribute is only redrawn.
	/// </summary>
	public void VerArma_onTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		iTween.PunchScale(_sender, new Vector3(0.2f, 0.2f, 0.2f), 0.4f);
		Data.Id itemId = selectedItemId;
		
		if(Blackboard.Instance.IsItemUnlocked(itemId))
		{
			switch (currentMenuMode) 
			{
				case MenuMode.Attributes:
					manager.UpgradeStat(itemId, Blackboard.Instance.GetCurrentVehicleId(), false);
					break;
				default:
					manager.UpgradeItemNoAttr(itemId, false);
					break;
			}
		}
		else
		{
			// Locked attributes have no unlock call on any purchase path; they are only redrawn.
			if(currentMenuMode != MenuMode.Attributes)
			{
				manager.UnlockItemNoAttrWithCoins(itemId);


				// Maps the menu mode to a slot. Weapons, and any mode not listed, keep the Weapon
				// default.
				VehicleConfiguration.ItemSlot itemSlotAssociated = VehicleConfiguration.ItemSlot.Weapon;
				switch(currentMenuMode)
				{
					case MenuMode.FrontItems:
						itemSlotAssociated = VehicleConfiguration.ItemSlot.Frontal;
						break;
					case MenuMode.LateralItems:
						itemSlotAssociated = VehicleConfiguration.ItemSlot.Lateral;
						break;
				}
				// Equipping is skipped when the item is already current in that slot.
				if(Blackboard.Instance.GetCurrentItem(itemSlotAssociated) != itemId)
				{
					manager.SetEquipment(itemSlotAssociated, itemId);
				}					
			}
		}
		UpdateItemData(itemId, true);
	}

	/// <summary>
	/// Coins purchase flow. It returns at once while muestroShop is set. Otherwise it computes the
	/// upgrade or unlock cost, plays effects and reports analytics when affordable, and returns
	/// when short. If there is enough, it upgrades, or for non-attributes unlocks and equips, and
	/// then redraws.
	/// </summary>
	void HandleCoinsButtononTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		Debug.Log("PULSO BOTON COINS");
		// With muestroShop set, the ShopMenu lookup only feeds a log line; no purchase and no
		// animation happen.
		if(muestroShop)
		{
			var shopMenu = FindObjectOfType(typeof(ShopMenu)) as ShopMenu;
			if(shopMenu != null)
			{
				Debug.Log("no tengo softcoins pero no inicializo tienda");
			}
			
			return;
		}
		
		iTween.PunchScale(_sender, new Vector3(0.2f, 0.2f, 0.2f), 0.4f);
		
		Data.Id itemId = selectedItemId;
		int cost=0;
		if(Blackboard.Instance.IsItemUnlocked(itemId))
		{
			// For an unlocked item the coins cost is the next upgrade price. Analytics below are
			// sent before the upgrade call runs.
			cost = manager.GetUpgradeItemCost(itemId).coinsCost;

			float valorPasar = cost;

			// The spend is reported only when the coins cover it.
			if(Blackboard.Instance.GetCoinsCount() >= cost)
				AnalyticsManager.LlamoResource(GameAnalyticsSDK.GAResourceFlowType.Sink,"softcoin",valorPasar,"Unlock",itemId.ToString());

			// The design event sends the projected balance after spending. For example, 500 coins
			// with a cost of 120 reports 380.
			string _desinger = "balance";
			string _category = "softcoin";
			float _savecoin = Blackboard.Instance.GetCoinsCount();

			if(Blackboard.Instance.GetCoinsCount() >= cost)
				AnalyticsManager.LlamoDesign(_desinger+":"+_category,_savecoin-valorPasar);

		}
		else
		{
			// Unlock prices for attributes depend on the current vehicle; other items use a fixed
			// price per item.
			cost = Data.IsAttr(itemId) ? Blackboard.Instance.CoinsForUnlockAttr(itemId, Blackboard.Instance.GetCurrentVehicleId()) : Blackboard.Instance.CoinsForUnlockNoAttr(itemId);
		}
		
		if(Blackboard.Instance.GetCoinsCount() >= cost)
		{
			// Particles and the sound play before the purchase call, whenever the coins cover the
			// cost.
			coinsParticles.Simulate(1);
			coinsParticles.GetComponent<ParticleSystem>().Play();
			SoundManager.Instance.Play2DSound(sonidoTaladro);

		}

		// When short, this turns off the SpriteButton component itself, which is separate from its
		// Enable property, and returns without buying.
		if(Blackboard.Instance.GetCoinsCount() < cost)
		{
			coinsButton.enabled = false;
			var shopMenu = FindObjectOfType(typeof(ShopMenu)) as ShopMenu;
			if(shopMenu != null)
			{
				Debug.Log("no tengo softcoins pero no inicializo tienda");
			}
			
			return;
		}


		
		// Unlock state is read again; nothing has been bought between the first check and this
		// one.
		if(Blackboard.Instance.IsItemUnlocked(itemId))
		{
			switch (currentMenuMode) 
			{
				case MenuMode.Attributes:
					manager.UpgradeStat(itemId, Blackboard.Instance.GetCurrentVehicleId(), false);
					break;
				default:
					manager.UpgradeItemNoAttr(itemId, false);
					break;
			}
		}
		else
		{
			if(currentMenuMode != MenuMode.Attributes)
			{
				manager.UnlockItemNoAttrWithCoins(itemId);
				
				
				VehicleConfiguration.ItemSlot itemSlotAssociated = VehicleConfiguration.ItemSlot.Weapon;
				switch(currentMenuMode)
				{
				case MenuMode.FrontItems:
					itemSlotAssociated = VehicleConfiguration.ItemSlot.Frontal;
					break;
				case MenuMode.LateralItems:
					itemSlotAssociated = VehicleConfiguration.ItemSlot.Lateral;
					break;
				}
				// SetEquipment uses the slot derived from the mode and SetCurrentItem uses
				// currentItemSlot. The two agree for every mode Show sets up.
				if(Blackboard.Instance.GetCurrentItem(itemSlotAssociated) != itemId)
				{
					Debug.Log ("Comprando "+itemId);
					manager.SetEquipment(itemSlotAssociated, itemId);
					Blackboard.Instance.SetCurrentItem(currentItemSlot,itemId);

					float myCOST= cost;

					AnalyticsManager.LlamoResource(GameAnalyticsSDK.GAResourceFlowType.Sink,"softcoin",myCOST,"Unlock",itemId.ToString());
										
					string _desinger = "balance";
					string _category = "softcoin";
					float _savecoin = Blackboard.Instance.GetCoinsCount();
					
					// Unlike the upgrade path, this sends the balance as read after the unlock
					// call, not a projected value.
					AnalyticsManager.LlamoDesign(_desinger+":"+_category,_savecoin);

				}
			}
		}
		// Redraws the item's price, buttons, lock overlay and stats after the purchase.
		UpdateItemData(itemId, true);
	}

	/// <summary>
	/// Credits purchase flow. It works like the coins handler but passes true to the upgrade calls
	/// and uses the credits unlock call. When short, it opens the credits store popup if a ShopMenu
	/// exists, then returns. It has no effects or analytics.
	/// </summary>
	void HandleCreditsButtononTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		iTween.PunchScale(_sender, new Vector3(0.2f, 0.2f, 0.2f), 0.4f);

		Data.Id itemId = selectedItemId;
		int cost = 0;
		if(Blackboard.Instance.IsItemUnlocked(itemId))
		{
			cost = manager.GetUpgradeItemCost(itemId).creditsCost;
		}
		else
		{
			cost = Data.IsAttr(itemId) ? Blackboard.Instance.CreditsForUnlockAttr(itemId, Blackboard.Instance.GetCurrentVehicleId()) : Blackboard.Instance.CreditsForUnlockNoAttr(itemId);
		}
		
		if(Blackboard.Instance.GetCreditsCount() < cost)
		{
			var shopMenu = FindObjectOfType(typeof(ShopMenu)) as ShopMenu;
			if(shopMenu != null)
			{
				shopMenu.creditsStorePopup.Activate();
			}
			
			return;
		}

		if(Blackboard.Instance.IsItemUnlocked(itemId))
		{
			switch (currentMenuMode) 
			{
				case MenuMode.Attributes:
					manager.UpgradeStat(itemId, Blackboard.Instance.GetCurrentVehicleId(), true);
					break;
				default:
					manager.UpgradeItemNoAttr(itemId, true);
					break;
			}
		}
		else
		{
			if(currentMenuMode != MenuMode.Attributes)
			{
				manager.UnlockItemNoAttrWithCredits(itemId);
				
				
				VehicleConfiguration.ItemSlot itemSlotAssociated = VehicleConfiguration.ItemSlot.Weapon;
				switch(currentMenuMode)
				{
				case MenuMode.FrontItems:
					itemSlotAssociated = VehicleConfiguration.ItemSlot.Frontal;
					break;
				case MenuMode.LateralItems:
					itemSlotAssociated = VehicleConfiguration.ItemSlot.Lateral;
					break;
				}
				if(Blackboard.Instance.GetCurrentItem(itemSlotAssociated) != itemId)
				{
					manager.SetEquipment(itemSlotAssociated, itemId);
					Blackboard.Instance.SetCurrentItem(currentItemSlot,itemId);
				}					
			}
		}
		UpdateItemData(itemId, true);
	}



	/// <summary>
	/// Reapplies the static flags every frame while the menu is active. The flagDesactivo block
	/// runs last, so it decides the mesh renderer. With flagFull true and flagDesactivo false, the
	/// renderer is switched on, but the coins button GameObject has just been deactivated, so it
	/// stays hidden. Nothing here reactivates the coins button; equipar and UpdateItemData do that.
	/// </summary>
	void Update()
	{
			if (flagFull == false)
			{	
				comprado.gameObject.SetActive(false);
				coinsButton.GetComponent<BoxCollider> ().enabled = true;
				coinsButton.GetComponent<MeshRenderer> ().enabled = true;
				rellenoBoton.gameObject.SetActive(false);
			}

			if(flagFull == true)
			{
				comprado.gameObject.SetActive(true);
				coinsButton.GetComponent<BoxCollider> ().enabled = false;
				coinsButton.GetComponent<MeshRenderer> ().enabled = false;
				rellenoBoton.gameObject.SetActive(true);
				coinsButton.gameObject.SetActive(false);
			}

			if(flagDesactivo)
			{	
				coinsButton.GetComponent<MeshRenderer> ().enabled = false;
				rellenoBoton.gameObject.SetActive(true);
				
			}

			if(!flagDesactivo)
			{	
				coinsButton.GetComponent<MeshRenderer> ().enabled = true; 				
				rellenoBoton.gameObject.SetActive(false);
				
			}
	}

	/// <summary>
	/// Debug dump of an item's stat across levels 0 to MAX_ITEM_LEVEL. It blends stats.min and
	/// stats.max by the fraction level / MAX_ITEM_LEVEL.
	/// </summary>
	void LogGetItemStats(Data.Id itemId)
	{
		for(int level = 0; level <= Blackboard.MAX_ITEM_LEVEL; ++level)
		{
			var stats = manager.itemSettings.GetItemConfig(itemId);
			float idx = level / Blackboard.MAX_ITEM_LEVEL;
			
			var finalStat = stats.min * (1 - idx) + stats.max * idx;
			
			Debug.Log("Level: " + level);
			Debug.Log(finalStat);
		
		}
	}
	
	/// <summary>
	/// Position of the selected item in currentList. The arrow handlers move it by one and Bucle
	/// wraps it before use.
	/// </summary>
	private int currentListIndex;
	/// <summary>
	/// Null until Show runs for a mode, and both equipar overloads index it, so Show must come
	/// first.
	/// </summary>
	private Data.Id[] currentList;
	
	/// <summary>
	/// Indexes without a bounds check; Bucle wraps the index before calling this.
	/// </summary>
	public void equipar (int index)
	{
		equipar(currentList[index]);
	}
	
	/// <summary>
	/// Main selection routine, called from Show and from Bucle. It sets currentListIndex and the
	/// titles, resets the three flags and reads the item's level. It then draws the stats, which
	/// also sets selectedItemId, and configures both payment buttons for unlocked, maxed or locked
	/// items.
	/// </summary>
	public void equipar (Data.Id itemId)
	{
		// Data.Id.None means nothing is equipped, so the first item of the list is shown instead.
		if(itemId == Data.Id.None)
		{
			itemId = currentList[0];
			currentListIndex = 0;
		}
		else
		{
			// IndexOf gives -1 when the id is not in currentList. The next right arrow then moves
			// to 0, and the next left arrow gives -2, which Bucle wraps to the last entry.
			currentListIndex = Array.IndexOf(currentList, itemId);
		}
		
		itemTitle.SetKey(Data.GetItemNameKey(itemId));
		itemTitle2.SetKey(Data.GetItemNameKey(itemId));

		// All three flags are cleared before the branches below set them again, so a previous
		// item's state does not carry over.
		flagFull = false;
		flagDesactivo = false;
		muestroShop = false;

		bool unlocked = Blackboard.Instance.IsItemUnlocked(itemId);
		
		// x = -220 is the usual spot beside the coins button. Only the max-level branch moves it
		// to x = 0.
		creditsButton.transform.position = new Vector3(-220,creditsButton.transform.position.y,creditsButton.transform.position.z);		
		
		int level = 0;
		// Attributes read their own per-vehicle level and switch on only the matching vida,
		// municion or manejo object. Other items read their item level and are always passed to
		// SetEquipment, but they are recorded with SetCurrentItem only when unlocked.
		switch(itemId)
		{
			case Data.Id.AmmunitionAttribute:
				// An enum's ToString gives its member name, so inside this case the comparison
				// always matches.
				if (itemId.ToString().CompareTo("AmmunitionAttribute") == 0)
				{
					vida.SetActive(false);
					municion.SetActive(true);
					manejo.SetActive(false);
				}
				
				Debug.Log("estoy en municion,que es el numero 2");
				level = Blackboard.Instance.GetCurrentAmmunitionLevel();
				break;
			case Data.Id.HealthAttribute:
				
				if (itemId.ToString().CompareTo("HealthAttribute") == 0)
				{
					vida.SetActive(true);
					municion.SetActive(false);
					manejo.SetActive(false);
				}
				
				Debug.Log("estoy en vida,que es el numero 1");
				level = Blackboard.Instance.GetCurrentLifeLevel();
				break;
			case Data.Id.HandlingAttribute:
				
				if (itemId.ToString().CompareTo("HandlingAttribute") == 0)
				{
					vida.SetActive(false);
					municion.SetActive(false);
					manejo.SetActive(true);
				}
				
				Debug.Log("estoy en manejo,que es el numero 3");
				level = Blackboard.Instance.GetCurrentHandlingLevel();
				break;
			default:
				level = Blackboard.Instance.GetItemLevel(itemId);
				manager.SetEquipment(currentItemSlot, itemId);
				if(unlocked)
				{
					Blackboard.Instance.SetCurrentItem(currentItemSlot,itemId);
				}
				break;
		}
		
		// Must run before any purchase touch, because it is what sets selectedItemId.
		UpdateItemStatistics(itemId,level);
		
		if(unlocked)
		{	
			gearsLeftToUnlock.SetActiveRecursively(false);
			upgradeBar.gameObject.active = true;
			upgradeBar.SetUpgradeLevel(level);
			// Below the maximum level, both buttons show the next upgrade price.
			if(level < Blackboard.MAX_ITEM_LEVEL)
			{
				var levelCost = manager.GetUpgradeItemCost(itemId);
				
				bool hasEnoughCredits = Blackboard.Instance.GetCreditsCount() >= levelCost.creditsCost;
				bool hasEnoughCoins = Blackboard.Instance.GetCoinsCount() >= levelCost.coinsCost;
				
				// Enable is set to true in both branches; only the text colour turns grey to mark
				// an unaffordable price.
				if(hasEnoughCredits)
				{
					creditsButton.Enable = true;
					creditsButtonText.topColor = Color.white;
					creditsButtonText.botColor = Color.white;
				}
				else
				{
					creditsButton.Enable = true;
					creditsButtonText.topColor = Color.grey;
					creditsButtonText.botColor = Color.grey;
				}

				// Inside this branch, level is always below MAX_ITEM_LEVEL, so only hasEnoughCoins
				// decides the outcome.
				if(hasEnoughCoins && level != Blackboard.MAX_ITEM_LEVEL)
				{
					coinsButton.Enable = true;
					coinsButtonText.topColor = Color.white;
					coinsButtonText.botColor = Color.white;			
					
					flagDesactivo = false;
				}
				else
				{ 
					
					coinsButton.Enable = true;
					
					flagDesactivo = true;
					muestroShop = true;
					
					coinsButtonText.topColor = Color.grey;
					coinsButtonText.botColor = Color.grey;					
				}
				creditsButtonText.text = levelCost.creditsCost.ToString();
				coinsButtonText.text = levelCost.coinsCost.ToString();
				

				
				if(!creditsButton.gameObject.active)
				{	
					creditsButton.gameObject.SetActiveRecursively(true);
					
				}
				
				if(level == Blackboard.MAX_ITEM_LEVEL)
				{
					coinsButton.gameObject.SetActiveRecursively(true);
					Debug.Log("LO TENGO A TOPE");
					creditsButton.transform.position = new Vector3(0,creditsButton.transform.position.y,creditsButton.transform.position.z);		
					
				}
				else
				{
					
					creditsButton.transform.position = new Vector3(-220,creditsButton.transform.position.y,creditsButton.transform.position.z);		
					
					if(!coinsButton.gameObject.active)
					{
						coinsButton.gameObject.SetActiveRecursively(true);
					}
				}
				
			}
			else
			{
				// Full
				
				iTween.StopByName(creditsButton.gameObject, null);
				iTween.StopByName(coinsButton.gameObject, null);
				
				if(creditsButton.gameObject.active)
				{
					creditsButton.gameObject.SetActiveRecursively(false);
				}
				
				if(coinsButton.gameObject.active)
				{
					Debug.Log("LO TENGO A TOPE equipar");
				}
				
				// At max level Update shows "Comprado" from now on and keeps the coins button
				// inactive.
				flagFull = true;
				
				coinsButton.gameObject.SetActiveRecursively(false);
			}
		}
		else
		{
			// Locked items show unlock prices instead; an attribute's price depends on the current
			// vehicle.
			int creditCost = Data.IsAttr(itemId) ? Blackboard.Instance.CreditsForUnlockAttr(itemId, Blackboard.Instance.GetCurrentVehicleId()) : Blackboard.Instance.CreditsForUnlockNoAttr(itemId);
			int coinsCost = Data.IsAttr(itemId) ? Blackboard.Instance.CoinsForUnlockAttr(itemId, Blackboard.Instance.GetCurrentVehicleId()) : Blackboard.Instance.CoinsForUnlockNoAttr(itemId);
			
			gearsLeftToUnlock.SetActiveRecursively(false);
			upgradeBar.gameObject.SetActiveRecursively(false);
			bool hasEnoughCredits = Blackboard.Instance.GetCreditsCount() >= creditCost;
			bool hasEnoughCoins = Blackboard.Instance.GetCoinsCount() >= coinsCost;
			
			if(hasEnoughCredits)
			{
				creditsButton.Enable =true;
				creditsButtonText.topColor = Color.white;
				creditsButtonText.botColor = Color.white;
			}
			else
			{
				creditsButton.Enable =true;
				creditsButtonText.topColor = Color.grey;
				creditsButtonText.botColor = Color.grey;
			}
			
			if(hasEnoughCoins && level != Blackboard.MAX_ITEM_LEVEL)
			{
				
				flagFull = false;
				flagDesactivo = false;
				coinsButton.Enable =true;
				
				coinsButtonText.topColor = Color.white;		
				coinsButtonText.botColor = Color.white;
				
			}
			else
			{
				coinsButton.Enable =true;
				
				flagDesactivo = true;
				flagFull = false;
				muestroShop = true;
				
				coinsButtonText.topColor = Color.grey;
				coinsButtonText.botColor = Color.grey;
				
			}
			creditsButtonText.text = creditCost.ToString();
			coinsButtonText.text = coinsCost.ToString();
			
			
			creditsButton.transform.position = new Vector3(-220,creditsButton.transform.position.y,creditsButton.transform.position.z);		
			// A locked item always shows both buttons, even when neither currency covers its
			// price.
			coinsButton.gameObject.SetActiveRecursively(true);
			creditsButton.gameObject.SetActiveRecursively(true);
		}

		
	}

	/// <summary>
	/// Records the shown item and fills the three stat rows. Rows 2 and 3 are switched on first
	/// because the attribute view hides them. Weapons show DMG, Cooldown and Ammo. Front and
	/// lateral items show DMGReduct, the item's damage type and MaxHits. Attributes go to
	/// UpdateItemStatisticsAttributes instead.
	/// </summary>
	private void UpdateItemStatistics(Data.Id itemId, int itemLevel)
	{
		selectedItemId = itemId;
		Stat2.gameObject.SetActive(true);
		Stat2n.gameObject.SetActive(true);
		Barra2.gameObject.SetActive(true);
		BarraVerde2.gameObject.SetActive(true);
		BarraFondo2.SetActive(true);
		Stat3.gameObject.SetActive(true);
		Stat3n.gameObject.SetActive(true);
		Barra3.gameObject.SetActive(true);
		BarraVerde3.gameObject.SetActive(true);
		BarraFondo3.SetActive(true);

		PickableItems.StatId statId1;
		PickableItems.StatId statId2;
		PickableItems.StatId statId3;

		switch(currentMenuMode)
		{
			case ItemSelectionMenu.MenuMode.Weapons:
				VehicleStats.SetActive(false);
				WeaponStats.SetActive(true);
				EquipStats.SetActive(false);
				AttrStats.SetActive(false);
				VidaDescripcionText.gameObject.SetActive(false);
				ManejoDescripcionText.gameObject.SetActive(false);
				MunicionDescripcionText.gameObject.SetActive(false);
				statId1 = PickableItems.StatId.DMG;
				statId2 = PickableItems.StatId.Cooldown;
				statId3 = PickableItems.StatId.Ammo;
				break;
			case ItemSelectionMenu.MenuMode.Attributes:
				VehicleStats.SetActive(false);
				WeaponStats.SetActive(false);
				EquipStats.SetActive(false);
				AttrStats.SetActive(true);
				// Returns early: the attribute routine sets its own bars and icon, so the shared
				// row and bar logic below is skipped.
				UpdateItemStatisticsAttributes(itemId, itemLevel);
				return;

			default:
				VehicleStats.SetActive(false);
				WeaponStats.SetActive(false);
				EquipStats.SetActive(true);
				AttrStats.SetActive(false);
				VidaDescripcionText.gameObject.SetActive(false);
				ManejoDescripcionText.gameObject.SetActive(false);
				MunicionDescripcionText.gameObject.SetActive(false);
				// The damage type picks the label. ImpactDMG shows DañoImpactoText; any other type
				// shows DañoText.
				PickableItems.StatId dmgType = PickableItems.StatsData.GetDmgType(itemId);
				DañoText.gameObject.SetActive(dmgType != PickableItems.StatId.ImpactDMG);
				DañoImpactoText.gameObject.SetActive(dmgType == PickableItems.StatId.ImpactDMG);
				statId1 = PickableItems.StatId.DMGReduct;
				statId2 = dmgType;
				statId3 = PickableItems.StatId.MaxHits;
				break;
		}

		// Each row shows the current value, the next-level value and a bar scaled against
		// StatsData.GetMaxStat for that stat.
		PickableItems.Stat stat1 = PickableItems.StatsData.GetStat(statId1, itemId, itemLevel);
		Stat1.text = stat1.Current;
		Stat1n.text = stat1.Next;
		updateItemStatisticsBar(Barra1, stat1.BarValue, statId1, BarraFondo1);
		PickableItems.Stat stat2 = PickableItems.StatsData.GetStat(statId2, itemId, itemLevel);
		Stat2.text = stat2.Current;
		Stat2n.text = stat2.Next;
		updateItemStatisticsBar(Barra2, stat2.BarValue, statId2, BarraFondo2);
		PickableItems.Stat stat3 = PickableItems.StatsData.GetStat(statId3, itemId, itemLevel);
		Stat3.text = stat3.Current;
		Stat3n.text = stat3.Next;
		updateItemStatisticsBar(Barra3, stat3.BarValue, statId3, BarraFondo3);

		bool unlocked = Blackboard.Instance.IsItemUnlocked(itemId);
		// The green bars preview the next level after a short delay, only for unlocked items below
		// level 5. Otherwise they are set to 0 of 1, which shows them empty.
		if(unlocked && (itemLevel < 5))
		{
			StartCoroutine(updateItemStatisticsBarDelayed(itemId, itemLevel, statId1, statId2, statId3));
		}
		else
		{
			BarraVerde1.setAt(0,1);
			BarraVerde2.setAt(0,1);
			BarraVerde3.setAt(0,1);
		}

		updateIcon(itemId);
	}

	/// <summary>
	/// Waits 0.3 s, then sets the green bars to the values at itemLevel + 1. If the selection
	/// changes within that time, earlier coroutines still fire later and write their own values.
	/// </summary>
	private IEnumerator updateItemStatisticsBarDelayed(Data.Id itemId, int itemLevel, PickableItems.StatId statId1, PickableItems.StatId statId2, PickableItems.StatId statId3)
	{
		yield return new WaitForSeconds(0.3f);
		PickableItems.Stat statVerde1 = PickableItems.StatsData.GetStat(statId1, itemId, itemLevel + 1);
		updateItemStatisticsBar(BarraVerde1, statVerde1.BarValue, statId1, BarraFondo1);
		PickableItems.Stat statVerde2 = PickableItems.StatsData.GetStat(statId2, itemId, itemLevel + 1);
		updateItemStatisticsBar(BarraVerde2, statVerde2.BarValue, statId2, BarraFondo2);
		PickableItems.Stat statVerde3 = PickableItems.StatsData.GetStat(statId3, itemId, itemLevel + 1);
		updateItemStatisticsBar(BarraVerde3, statVerde3.BarValue, statId3, BarraFondo3);
	}


	/// <summary>
	/// Attribute view with a single row. Rows 2 and 3 are hidden, and only the label and
	/// description matching the attribute are shown. The stat comes from the current vehicle at
	/// itemLevel.
	/// </summary>
	private void UpdateItemStatisticsAttributes(Data.Id itemId, int itemLevel)
	{
		Stat2.gameObject.SetActive(false);
		Stat2n.gameObject.SetActive(false);
		Barra2.gameObject.SetActive(false);
		BarraVerde2.gameObject.SetActive(false);
		BarraFondo2.SetActive(false);
		Stat3.gameObject.SetActive(false);
		Stat3n.gameObject.SetActive(false);
		Barra3.gameObject.SetActive(false);
		BarraVerde3.gameObject.SetActive(false);
		BarraFondo3.SetActive(false);
		VidaText.gameObject.SetActive(itemId == Data.Id.HealthAttribute);
		ManejoText.gameObject.SetActive(itemId == Data.Id.HandlingAttribute);
		MunicionText.gameObject.SetActive(itemId == Data.Id.AmmunitionAttribute);

		VidaDescripcionText.gameObject.SetActive(itemId == Data.Id.HealthAttribute);
		ManejoDescripcionText.gameObject.SetActive(itemId == Data.Id.HandlingAttribute);
		MunicionDescripcionText.gameObject.SetActive(itemId == Data.Id.AmmunitionAttribute);

		updateIcon (itemId);

		// HealthAttribute maps to Health and HandlingAttribute to Handling; any other id maps to
		// AmmoMult.
		PickableItems.StatId statId = itemId == Data.Id.HealthAttribute ? PickableItems.StatId.Health : 
			itemId == Data.Id.HandlingAttribute ? PickableItems.StatId.Handling 
				: PickableItems.StatId.AmmoMult;
		PickableItems.CurrentStatAttr currentStatAttr = PickableItems.StatsData.GetStatAttr(statId, Blackboard.Instance.GetCurrentVehicleId(), itemLevel);
		Stat1.text = currentStatAttr.Current.ToString();
		Barra1.setAt(currentStatAttr.Current, currentStatAttr.Max);
		if(itemLevel < 5)
		{
			StartCoroutine(updateBarraVerde1Delayed(currentStatAttr));
			// Shows the gain to the next level, rounded to two decimals. For example, Current 120
			// and Next 135.456 show "15.46".
			Stat1n.text = Math.Round((currentStatAttr.Next - currentStatAttr.Current), 2, MidpointRounding.AwayFromZero).ToString ();
		}
		else
		{
			BarraVerde1.setAt(0,1);
			Stat1n.text = string.Empty;
		}
	}

	/// <summary>
	/// Sets the green bar to the next-level value after 0.3 s, against the same maximum as Barra1.
	/// </summary>
	private IEnumerator updateBarraVerde1Delayed(PickableItems.CurrentStatAttr currentStatAttr)
	{
		yield return new WaitForSeconds(0.3f);
		BarraVerde1.setAt(currentStatAttr.Next, currentStatAttr.Max);
	}

	/// <summary>
	/// Shows a vehicle's health, handling and ammo multiplier at the player's current attribute
	/// levels, with all three rows visible. It sets no next-level text and empties the green bars.
	/// It does not touch selectedItemId.
	/// </summary>
	public void UpdateItemStatisticsVehicle(Data.VehicleId vehicleId)
	{
		VehicleStats.SetActive(true);
		WeaponStats.SetActive(false);
		EquipStats.SetActive(false);
		AttrStats.SetActive(false);
		VidaDescripcionText.gameObject.SetActive(false);
		ManejoDescripcionText.gameObject.SetActive(false);
		MunicionDescripcionText.gameObject.SetActive(false);
		Stat2.gameObject.SetActive(true);
		Stat2n.gameObject.SetActive(true);
		Barra2.gameObject.SetActive(true);
		BarraVerde2.gameObject.SetActive(true);
		BarraFondo2.SetActive(true);
		Stat3.gameObject.SetActive(true);
		Stat3n.gameObject.SetActive(true);
		Barra3.gameObject.SetActive(true);
		BarraVerde3.gameObject.SetActive(true);
		BarraFondo3.SetActive(true);

		// Passing Data.Id.None hides every icon. If GetIcon returns null for it, the description
		// root is hidden as well.
		updateIcon (Data.Id.None);

		string vehicleKey = Blackboard.Instance.GetVehicleName(vehicleId);
		itemTitle.SetKey(vehicleKey);
		itemTitle2.SetKey(vehicleKey);

		PickableItems.StatId statId = PickableItems.StatId.Health;
		PickableItems.CurrentStatAttr csa = PickableItems.StatsData.GetStatAttr(statId, vehicleId, Blackboard.Instance.GetCurrentLifeLevel());
		Stat1.text = csa.Current.ToString ();
		Stat1n.text = string.Empty;
		Barra1.setAt(csa.Current, csa.Max);
		PickableItems.StatId statId2 = PickableItems.StatId.Handling;
		PickableItems.CurrentStatAttr csa2 = PickableItems.StatsData.GetStatAttr(statId2, vehicleId, Blackboard.Instance.GetCurrentHandlingLevel());
		Stat2.text = csa2.Current.ToString ();
		Stat2n.text = string.Empty;
		Barra2.setAt(csa2.Current, csa2.Max);
		PickableItems.StatId statId3 = PickableItems.StatId.AmmoMult;
		PickableItems.CurrentStatAttr csa3 = PickableItems.StatsData.GetStatAttr(statId3, vehicleId, Blackboard.Instance.GetCurrentAmmunitionLevel());
		// Concatenating with string.Empty converts the value to text, the same as the ToString
		// calls on the rows above.
		Stat3.text = csa3.Current + string.Empty;
		Stat3n.text = string.Empty;
		Barra3.setAt(csa3.Current, csa3.Max);
		BarraVerde1.setAt(0,1);
		BarraVerde2.setAt(0,1);
		BarraVerde3.setAt(0,1);
	}

	/// <summary>
	/// Hides every icon and description, then shows the single pair for the item's key. A null key
	/// also hides descriptionsRoot. A non-null key missing from the dictionaries throws
	/// KeyNotFoundException.
	/// </summary>
	void updateIcon(Data.Id itemId)
	{
		foreach (KeyValuePair<string, GameObject> icon in icons) {
			icon.Value.SetActive(false);
		}


		foreach (KeyValuePair<string, GameObject> desc in iconsDescriptions) {
			desc.Value.SetActive(false);
		}

		string iconKey = PickableItems.StatsData.GetIcon(itemId);
		if(iconKey != null)
		{
			descriptionsRoot.SetActive(true);
			icons[iconKey].SetActive(true);
			iconsDescriptions[iconKey].SetActive(true);
		}
		else
		{
			descriptionsRoot.SetActive(false);
		}
	}

	/// <summary>
	/// Toggles the description panel each time it is touched.
	/// </summary>
	void HandleIconTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		descriptionsRoot.SetActive(!descriptionsRoot.activeSelf);
	}

	/// <summary>
	/// Sets the bar to barValue out of that stat's maximum, and shows the bar's background if it is
	/// hidden.
	/// </summary>
	void updateItemStatisticsBar(StatsBar bar, float barValue, PickableItems.StatId stat, GameObject barraFondo)
	{
		bar.setAt(barValue, PickableItems.StatsData.GetMaxStat(stat));
		if(!barraFondo.activeSelf)
		{
			barraFondo.SetActive(true);
		}
	}

	/// <summary>
	/// Redraws after a purchase. It follows equipar's button logic, but also refreshes the lock
	/// overlay and, when _click is set, hides ShowFirstUpgrade. It does not reset the flags first
	/// or touch muestroShop. In the full branch it keeps the coins button active and shows
	/// "Comprado". Non-attribute items are re-equipped without SetCurrentItem.
	/// </summary>
	void UpdateItemData(Data.Id itemId, bool _click = false)
	{
		bool unlocked = Blackboard.Instance.IsItemUnlocked(itemId);
		
		
		creditsButton.transform.position = new Vector3(-220,creditsButton.transform.position.y,creditsButton.transform.position.z);		
		
		if(_click)
			ShowFirstUpgrade(false);
		
		int level = 0;
		switch(itemId)
		{
			case Data.Id.AmmunitionAttribute:
				level = Blackboard.Instance.GetCurrentAmmunitionLevel();
				break;
			case Data.Id.HealthAttribute:
				level = Blackboard.Instance.GetCurrentLifeLevel();
				break;
			case Data.Id.HandlingAttribute:
				level = Blackboard.Instance.GetCurrentHandlingLevel();
				break;
			default:
				level = Blackboard.Instance.GetItemLevel(itemId);
				break;
		}
		
		if(unlocked)
		{	
			gearsLeftToUnlock.SetActiveRecursively(false);
			
			// Clears the "Locked" overlay on the scrollbar button of the item that is now
			// unlocked.
			unlockItem(itemId);
			upgradeBar.gameObject.active = true;
			upgradeBar.SetUpgradeLevel(level);
			if(level < Blackboard.MAX_ITEM_LEVEL)
			{
				var levelCost = manager.GetUpgradeItemCost(itemId);
				
				bool hasEnoughCredits = Blackboard.Instance.GetCreditsCount() >= levelCost.creditsCost;
				bool hasEnoughCoins = Blackboard.Instance.GetCoinsCount() >= levelCost.coinsCost;
				
				if(hasEnoughCredits)
				{
					creditsButton.Enable =true;
					creditsButtonText.topColor = Color.white;
					creditsButtonText.botColor = Color.white;
				}
				else
				{
					creditsButton.Enable =true;
					creditsButtonText.topColor = Color.grey;
					creditsButtonText.botColor = Color.grey;
				}

				if(hasEnoughCoins && level != Blackboard.MAX_ITEM_LEVEL)
				{
					flagDesactivo = false;
					coinsButton.Enable =true;
					
					coinsButtonText.topColor = Color.white;
					coinsButtonText.botColor = Color.white;
				}
				else
				{	
					
					coinsButton.Enable =true;
					
					flagDesactivo = true;				
					
					coinsButtonText.topColor = Color.grey;
					coinsButtonText.botColor = Color.grey;
				}
				creditsButtonText.text = levelCost.creditsCost.ToString();
				coinsButtonText.text = levelCost.coinsCost.ToString();
				
				
				if(!creditsButton.gameObject.active)
				{	
					creditsButton.gameObject.SetActiveRecursively(true);
					
				}
				
				if(level == Blackboard.MAX_ITEM_LEVEL)
				{
					coinsButton.gameObject.SetActiveRecursively(true);
					creditsButton.transform.position = new Vector3(0,creditsButton.transform.position.y,creditsButton.transform.position.z);		
					
				}
				else
				{
					
					creditsButton.transform.position = new Vector3(-220,creditsButton.transform.position.y,creditsButton.transform.position.z);		
					
					
					if(!coinsButton.gameObject.active)
					{
						coinsButton.gameObject.SetActiveRecursively(true);
					}
				}
				
			}
			else
			{
				// Full
				
				iTween.StopByName(creditsButton.gameObject, null);
				iTween.StopByName(coinsButton.gameObject, null);
				
				if(creditsButton.gameObject.active)
				{
					creditsButton.gameObject.SetActiveRecursively(false);
				}
				
				// flagFull is set only when the coins button is active at this moment.
				if(coinsButton.gameObject.active)
				{
					flagFull = true;
				}
				
				comprado.gameObject.SetActive(true);
				// The coins button is reactivated here, but while flagFull is true, Update
				// deactivates it again on the next frame.
				coinsButton.gameObject.SetActiveRecursively(true);
			}
		}
		else
		{
			int creditCost = Data.IsAttr(itemId) ? Blackboard.Instance.CreditsForUnlockAttr(itemId, Blackboard.Instance.GetCurrentVehicleId()) : Blackboard.Instance.CreditsForUnlockNoAttr(itemId);
			int coinsCost = Data.IsAttr(itemId) ? Blackboard.Instance.CoinsForUnlockAttr(itemId, Blackboard.Instance.GetCurrentVehicleId()) : Blackboard.Instance.CoinsForUnlockNoAttr(itemId);
			
			gearsLeftToUnlock.SetActiveRecursively(false);
			upgradeBar.gameObject.SetActiveRecursively(false);
			bool hasEnoughCredits = Blackboard.Instance.GetCreditsCount() >= creditCost;
			bool hasEnoughCoins = Blackboard.Instance.GetCoinsCount() >= coinsCost;
			
			if(hasEnoughCredits)
			{
				creditsButton.Enable =true;
				creditsButtonText.topColor = Color.white;
				creditsButtonText.botColor = Color.white;
			}
			else
			{
				creditsButton.Enable =true;
				creditsButtonText.topColor = Color.grey;
				creditsButtonText.botColor = Color.grey;
			}
			
			if(hasEnoughCoins && level != Blackboard.MAX_ITEM_LEVEL)
			{
				coinsButton.Enable =true;
				flagFull = false;
				coinsButtonText.topColor = Color.white;
				coinsButtonText.botColor = Color.white;
			}
			else
			{
				coinsButton.Enable =true;
				
				flagDesactivo = true;
				
				
				coinsButtonText.topColor = Color.grey;
				coinsButtonText.botColor = Color.grey;
			}
			
			creditsButtonText.text = creditCost.ToString();
			coinsButtonText.text = coinsCost.ToString();
			
			
			creditsButton.transform.position = new Vector3(-220,creditsButton.transform.position.y,creditsButton.transform.position.z);		
			
			coinsButton.gameObject.SetActiveRecursively(true);
			creditsButton.gameObject.SetActiveRecursively(true);
		}
		
		// Attributes are never passed to SetEquipment; only slot items are.
		if(!Data.IsAttr(itemId))
			manager.SetEquipment(currentItemSlot, itemId);
		UpdateItemStatistics(itemId,level);
	}

	/// <summary>
	/// Ignored while the menu is inactive or no mode has been shown. Otherwise it steps one item
	/// back, and Bucle wraps and selects it.
	/// </summary>
	void MoveLeft2Touch(DeviceInput _touchInfo, GameObject _sender)
	{
		if(!gameObject.activeSelf || currentMenuMode == ItemSelectionMenu.MenuMode.None)
		{
			return;
		}
		
		iTween.PunchScale(moveLeft2.gameObject, new Vector3(0.43f, 0.43f, 0.43f), 0.6f);
		
		currentListIndex--;
		Bucle();
		
	}
	
	
	/// <summary>
	/// Mirror of MoveLeft2Touch: steps one item forward, wrapping past the end through Bucle.
	/// </summary>
	void MoveRight2Touch(DeviceInput _touchInfo, GameObject _sender)
	{
		
		if(!gameObject.activeSelf || currentMenuMode == ItemSelectionMenu.MenuMode.None)
		{
			return;
		}
		
		iTween.PunchScale(moveRight2.gameObject, new Vector3(0.43f, 0.43f, 0.43f), 0.6f);
		
		currentListIndex++;
		Bucle();
		
	}
	
	/// <summary>
	/// Wraps currentListIndex into range and selects that item. With four items, index 4 becomes 0
	/// and index -1 becomes 3. Values below -1 also go to the last entry.
	/// </summary>
	public void Bucle()
	{
		if(currentListIndex >= currentList.Length)
		{
			currentListIndex = 0;		
		}
		
		if(currentListIndex < 0 )
		{
			currentListIndex = (currentList.Length -1);
		}
		
		equipar(currentListIndex);
	}

	public GarageManager GetGarageManager()
	{
		return manager;
	}
}
