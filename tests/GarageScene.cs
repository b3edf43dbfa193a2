/*
 * Assembles in code the garage scene that the garage tests drive: cameras, a garage manager with
 * five car rigs and an item model per id in each slot, the menus with the named children their
 * scripts look up, and the checkpoint panel. Build starts a scene transition and does all assembly
 * inside the callback given to Host.Deferred, so the returned GarageScene has its fields set only
 * once that callback has run. Links between objects are set after both ends exist, and the
 * optional configure callback comes last, when every field is assigned.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The garage scene as laid out in the editor: the main menu and its panels, the garage manager
/// with the five cars and the item models, the item selection panel, the shop and the missions.
/// </summary>
public class GarageScene
{
	public MainMenu menu;
	public GarageManager garage;
	public ItemSelectionMenu items;
	public ChangeCarMenu cars;
	public ConfigureMenu configure;
	public ShopMenu shop;
	public LevelSelectMenu levels;
	public OptionsMenu options;
	public ShowMissionProgressMenu missions;
	public MissionProgressMenu missionPanel;
	public Checkpoint checkpoint;

	/// <summary>
	/// The order Pontiac, Van, Jeep, Hearse, Tank matches car indices 0 to 4 in vehiclesList; in
	/// the tests "Button Van" shows vehiclesList[1].
	/// </summary>
	static readonly string[] CarButtons = { "Button Pontiac", "Button Van", "Button Jeep", "Button Hearse", "Button Tank" };

	/// <summary>
	/// Creates "Car{index}" under a "Cars" object, with one child per slot: frontal, frontal
	/// weapon, left and right lateral, and weapon.
	/// </summary>
	static GameObject Car(int index)
	{
		GameObject car = Scene.Obj("Car" + index, Scene.Obj("Cars").transform);
		foreach (string slot in new[] { "FrontalSlot", "FrontalWeaponSlot", "LateralSlot Left", "LateralSlot Right", "WeaponSlot" })
			Scene.Obj(slot, car.transform);
		return car;
	}

	static GameObject[] ItemModels(Data.Id first, Data.Id last, bool lateral)
	{
		// One model per id from first to last inclusive, stored at id - first, which assumes the
		// ids between them are consecutive. The shotgun model therefore sits at Shotgun -
		// MachineGun, the index the tests read.
		GameObject[] models = new GameObject[last - first + 1];
		for (Data.Id id = first; id <= last; id++)
		{
			models[id - first] = Scene.Obj(Data.GetItemResourceName(id), Scene.Obj("Items").transform);
			// Lateral models get separate Left and Right children.
			if (lateral)
			{
				Scene.Obj("Left", models[id - first].transform);
				Scene.Obj("Right", models[id - first].transform);
			}
		}
		return models;
	}

	/// <summary>
	/// Every button made here also gets an exSpriteFont child named "Text"; J06 reads the coins
	/// button's counter from it.
	/// </summary>
	static T Button<T>(string path, Transform parent = null) where T : UIControl
	{
		T button = Scene.Add<T>(path, parent);
		Scene.Add<exSpriteFont>("Text", button.transform);
		return button;
	}

	static void ScrollBar(string name, Data.Id first, Data.Id last)
	{
		Transform content = Scene.Obj(name + "/Viewport/Content").transform;
		// Each item gets "Button<resource name>/Locked" under the list's Viewport/Content, the
		// path J08 queries to see that a bought item's lock is hidden.
		for (Data.Id id = first; id <= last; id++)
			Scene.Obj("Button" + Data.GetItemResourceName(id) + "/Locked", content);
	}

	/// <summary>Builds the garage; configure runs last, before the scene wakes.</summary>
	public static GarageScene Build(Action<GarageScene> configure = null)
	{
		GarageScene s = new GarageScene();
		Scene.Transition();
		// Every field of s is assigned inside this callback, not before Build returns.
		Host.Deferred(() =>
		{
			// StatsMenu and Hud are listed in Scene.Absent while the scene is assembled, and the
			// list is emptied again before configure runs.
			Scene.Absent = new[] { typeof(StatsMenu), typeof(Hud) };
			Camera ui = Scene.Add<Camera>("UI Camera");
			ui.orthographic = true;
			ui.gameObject.AddComponent<InputManager>();
			Camera game = Scene.Add<Camera>("Game Camera");
			game.tag = "MainCamera";
			Scene.Add<OrbitalCamera>("Game Camera").target = Scene.Obj("Car Target").transform;
			Scene.Add<AdmobMelriDex>("AdsLibsAdmob");
			Scene.Obj("LoadingVideo");
			Scene.Obj("PopUpNoVideo");
			Scene.Obj("FlechaAtras");
			Scene.Obj("TextoAtras");
			Scene.Add<Image>("NombreCoche");
			Scene.Add<SpriteButton>("CocheComprado");
			Scene.Obj("Relleno/IconCreditsFade");
			Scene.Obj("Relleno/IconCoinsFade");
			Scene.Add<SpriteButton>("Relleno");

			s.garage = Scene.Add<GarageManager>("GarageManager");
			s.garage.costManager = Scene.Add<CostManager>("GarageManager");
			s.garage.itemSettings = Scene.Add<ItemSettings>("GarageManager");
			// Exactly five cars, matching CarButtons and the five-entry listaNombres.
			s.garage.vehiclesList = new GameObject[5];
			for (int i = 0; i < 5; i++)
				s.garage.vehiclesList[i] = Car(i);
			s.garage.frontalItemList = ItemModels(Data.Id.FrontalSteelWall, Data.Id.FrontalMachineGun, false);
			s.garage.lateralItemList = ItemModels(Data.Id.LateralSteelWall, Data.Id.LateralLightning, true);
			s.garage.weaponItemList = ItemModels(Data.Id.MachineGun, Data.Id.FlameThrower, false);
			s.garage.removeAdsButton = Scene.Add<SpriteButton>("RemoveAds");
			s.garage.removeAdsPopup = Scene.Wire(Scene.Add<PopUpRemoveAds>("RemoveAdsPopup"), 2);
			Scene.Wire(s.garage, 2);
			// The mission manager gets the garage's own CostManager instance.
			Scene.Add<MissionManager>("Missions").costManager = s.garage.costManager;

			Transform menus = Scene.Obj("Menus").transform;
			s.menu = Scene.Add<MainMenu>("Main Menu", menus);
			s.cars = Scene.Add<ChangeCarMenu>("Change Car Menu", menus);
			Scene.Add<BravoTextEx2D>("VehicleData/VehicleDescription", s.cars.transform);
			Scene.Add<SpriteButton>("Back Button", s.cars.transform);
			// Each car button gets a "Locked" child; J05 checks that the Van's is hidden once the
			// car is bought.
			foreach (string b in CarButtons)
				Scene.Obj("Locked", Scene.Add<UnlockableButton>(b, s.cars.transform).transform);
			s.cars.coinsParticles = Scene.Add<ParticleSystem>("CoinsParticles", s.cars.transform);
			Button<SpriteButton>("CoinsButton", s.cars.transform);
			Scene.Obj("CoinsButton/IconCoins", s.cars.transform);
			Scene.Add<MeshRenderer>("CoinsButton/IconCredits", s.cars.transform);

			s.items = Scene.Add<ItemSelectionMenu>("ItemSelection", menus);
			// fondoEstadisticas is created at the root, not under the panel, and is later handed
			// to the main menu as well.
			s.items.fondoEstadisticas = Scene.Obj("FondoEstadisticas");
			s.items.coinsParticles = Scene.Add<ParticleSystem>("CoinsParticles", s.items.transform);
			Transform panel = s.items.transform;
			foreach (string list in new[] { "ListWeapon", "ListFront", "ListLateral", "ListAttributes" })
				Scene.Obj(list, panel);
			Scene.Add<exSpriteFont>("GearsLeft/Text", panel);
			Scene.Wire(Scene.Add<UpgradeBar>("UpgradeBar", panel));
			Button<SpriteButton>("CreditsButton", panel);
			Button<SpriteButton>("CoinsButton", panel);
			Scene.Add<ToggleSpriteButton>("AttributeCar", panel);
			Scene.Obj("ShowFirstUpgrade", panel);
			Scene.Add<BravoTextEx2D>("ItemName", s.items.fondoEstadisticas.transform);
			Scene.Add<BravoTextEx2D>("ItemName2");
			Scene.Obj("Vehicle", s.items.fondoEstadisticas.transform);
			Scene.Obj("Weapon", s.items.fondoEstadisticas.transform);
			Transform equip = Scene.Obj("Equipable", s.items.fondoEstadisticas.transform).transform;
			Scene.Add<exSpriteFont>("Daño", equip);
			Scene.Add<exSpriteFont>("DañoImpacto", equip);
			Transform attrs = Scene.Obj("Attributes", s.items.fondoEstadisticas.transform).transform;
			foreach (string a in new[] { "Vida", "Manejo", "Municion" })
				Scene.Add<exSpriteFont>(a, attrs);
			// Three stat rows, numbered 1 to 3, each with a value text, a "+" text, two bars and a
			// bar background; J07 reads Stat2.
			for (int i = 1; i <= 3; i++)
			{
				Scene.Add<exSpriteFont>("Stat" + i, s.items.fondoEstadisticas.transform);
				Scene.Add<exSpriteFont>("Stat" + i + "+", s.items.fondoEstadisticas.transform);
				Scene.Wire(Scene.Add<StatsBar>("Barra" + i, s.items.fondoEstadisticas.transform));
				Scene.Wire(Scene.Add<StatsBar>("BarraVerde" + i, s.items.fondoEstadisticas.transform));
				Scene.Obj("BarraFondo" + i, s.items.fondoEstadisticas.transform);
			}
			foreach (string icon in new[] { "BalasIcon", "QuemaduraIcon", "RepulsarIcon", "ExplosionIcon", "DispersionDesc", "QuemaduraDesc", "RepulsionDesc", "ExplosionDesc", "DescripcionRoot" })
				Scene.Obj(icon, s.items.fondoEstadisticas.transform);
			foreach (string text in new[] { "TextoVida", "TextoManejo", "TextoMunicion" })
				Scene.Obj("DescripcionMejoras/" + text, s.items.fondoEstadisticas.transform);
			Scene.Add<SpriteButton>("Comprado");
			Scene.Add<SpriteButton>("RellenoBoton");
			ScrollBar("ScrollBarFrontal", Data.Id.FrontalSteelWall, Data.Id.FrontalMachineGun);
			ScrollBar("ScrollBarLateral", Data.Id.LateralSteelWall, Data.Id.LateralLightning);
			// Attributes run from health to handling, so this scroll bar gets one locked button
			// per attribute id in that range.
			ScrollBar("ScrollBarAtributos", Data.Id.HealthAttribute, Data.Id.HandlingAttribute);

			s.configure = Scene.Add<ConfigureMenu>("Configure", menus);
			s.configure.itemSelectionMenu = s.items;
			Scene.Credits(Scene.Add<PopUpCredits>("CreditsStore", menus));
			s.shop = Scene.Wire(Scene.Add<ShopMenu>("Shop", menus), 2);
			s.levels = Scene.Add<LevelSelectMenu>("Level Select", menus);
			foreach (string b in new[] { "Back Button", "Button Arena", "Button Desert", "Button Ice" })
				Scene.Add<SpriteButton>(b, s.levels.transform);
			// Only the ice button has a lock and a lock text; J10 unlocks it with credits.
			Scene.Add<exSprite>("Button Ice/Locked", s.levels.transform);
			Scene.Add<BravoTextEx2D>("Button Ice/Locked/Text", s.levels.transform);
			Scene.Obj("Main Menu", s.levels.transform);
			s.options = Scene.Add<OptionsMenu>("Options", menus);
			s.options.garageManager = s.garage;
			Scene.Wire(s.options);
			s.missions = Scene.Add<ShowMissionProgressMenu>("MissionProgress/Show");
			Scene.Add<SpriteButton>("MissionProgressButton");
			s.missionPanel = Scene.MissionMenu(Scene.Add<MissionProgressMenu>("MissionProgress/MissionProgress_DeMomentoNoHacerPrefabNiCambiarNombre"));

			// The main menu is linked only after every panel it points to exists.
			s.menu.configureMenu = s.configure;
			s.menu.levelSelectionMenu = s.levels;
			s.menu.changeCarMenu = s.cars;
			s.menu.itemSelection = s.items.gameObject;
			s.menu.optionsMenu = s.options.gameObject;
			s.menu.FondoEstadisticas = s.items.fondoEstadisticas;
			// The menu reaches the credits store through the shop's popup.
			s.menu.popUpCredits = s.shop.creditsStorePopup.gameObject;
			s.menu.listaNombres = new Sprite[5];
			Scene.Wire(s.menu, 2);
			Scene.Add<BravoTextEx2D>("Name", s.menu.facebookPlayerBanner);
			Scene.Add<exSpriteFont>("Score", s.menu.facebookPlayerBanner);
			Scene.Add<MeshRenderer>("Picture", s.menu.facebookPlayerBanner);
			foreach (SpriteButton tab in new[] { s.menu.buttonArmas, s.menu.buttonFrontal, s.menu.buttonLateral, s.menu.buttonMejoras })
				Scene.Add<exSpriteFont>("Label", tab.transform);
			// Both panel animations get a 0.5-second clip under the clip names that MainMenu
			// exposes.
			s.menu.animDespliega.AddClip(new AnimationClip { length = 0.5f }, MainMenu.animacionDespliego);
			s.menu.animCierra.AddClip(new AnimationClip { length = 0.5f }, MainMenu.animacionCierro);
			Scene.Wire(s.items);
			s.garage.menuMusic = new AudioClip();
			s.menu.optionsButton.currentStateIndex = 1;
			// The checkpoint panel starts hidden; J11 expects the play button to show it.
			s.menu.panelCheckPoint.SetActive(false);
			s.checkpoint = s.menu.panelCheckPoint.AddComponent<Checkpoint>();
			// Four checkpoint buttons, each with a Text child, but only three padlocks, for the
			// first three buttons.
			s.checkpoint.botonesCheckPoint = new Button[4];
			s.checkpoint.textoBotonesCheckPoint = new Text[4];
			s.checkpoint.candados = new GameObject[3];
			for (int i = 0; i < 4; i++)
			{
				// A per-iteration copy: otherwise each lambda would capture the shared loop
				// variable i, and every button would call selectCheckPoint(4).
				int index = i;
				s.checkpoint.botonesCheckPoint[i] = Scene.Add<Button>("CheckPoint" + i, s.checkpoint.transform);
				s.checkpoint.botonesCheckPoint[i].onClick.AddListener(() => s.checkpoint.selectCheckPoint(index));
				s.checkpoint.textoBotonesCheckPoint[i] = Scene.Add<Text>("CheckPoint" + i + "/Text", s.checkpoint.transform);
				if (i < 3)
					s.checkpoint.candados[i] = Scene.Obj("Candado" + i, s.checkpoint.transform);
			}
			Scene.Wire(s.checkpoint);
			// J11 invokes this button to start a wave after a watched video.
			s.checkpoint.botonVideo.onClick.AddListener(s.checkpoint.DoVideo);
			// Hidden so that tests expecting the store to open start from a closed popup.
			s.shop.creditsStorePopup.gameObject.SetActive(false);
			Scene.Absent = new Type[0];
			// Runs after every field is set and Scene.Absent is emptied, so it can change any part
			// of the built scene.
			if (configure != null)
				configure(s);
		});
		return s;
	}
}
