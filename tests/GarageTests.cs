/*
 * Drives the scene built by GarageScene with button presses, key input and engine steps, then
 * checks the saved game state in Blackboard, the panels shown and the active car and item models.
 * Each test starts on the fresh data folder from the base class, and the constructor then enables
 * the regular game and marks the first upgrade consumed. Restart reopens the same folder, so
 * checks after it test what was saved.
 */
using UnityEngine;
using Xunit;

public class GarageTests : GameTest
{
	/// <summary>
	/// Runs after GameTest's constructor has called Restart, so both settings apply to each test's
	/// fresh data.
	/// </summary>
	public GarageTests()
	{
		Blackboard.Instance.EnableRegularGame();
		Blackboard.Instance.SetFirstUpgradeConsumed();
	}

	[Fact]
	public void J02_GarageTabsOpenTheirPanels()
	{
		// Running the engine for half a second lets the deferred build take effect before the
		// first press.
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		Assert.False(MainMenu.flechaAtras.activeSelf);

		// The upgrades menu opens the weapons with the four tabs.
		Scene.Press(s.menu.buttonMejorasMenu);
		Assert.True(s.items.gameObject.activeSelf);
		Assert.True(s.menu.buttonLateral.gameObject.activeSelf);
		Assert.True(MainMenu.flechaAtras.activeSelf);
		// While the item panel is open, the orbital camera is off and the game camera turns, as
		// the rotation check after 0.5 s shows.
		Assert.False(MainMenu.orbitalCamera.enabled);
		Data.Id weapon = Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Weapon);
		Assert.Equal(LocalizationManager.getInstance().GetText(Data.GetItemNameKey(weapon)), Scene.Shown(ItemSelectionMenu.itemTitle));
		Quaternion before = MainMenu.gameCamera.transform.rotation;
		Host.Run(0.5f);
		Assert.NotEqual(before, MainMenu.gameCamera.transform.rotation);
		// Closing the panel after a locked preview puts the car's own weapon back.
		Scene.Press(s.items.moveRight2);
		Scene.Press(s.menu.buttonBackGarage);
		Assert.False(s.items.gameObject.activeSelf);
		Assert.False(MainMenu.flechaAtras.activeSelf);
		Assert.True(MainMenu.orbitalCamera.enabled);
		Assert.True(s.garage.weaponItemList[0].activeSelf);
		Assert.False(s.garage.weaponItemList[Data.Id.Shotgun - Data.Id.MachineGun].activeSelf);

		// The missions tab shows the mission panel.
		Scene.Press(s.menu.buttonMisiones);
		Assert.True(s.missionPanel.gameObject.activeSelf);
		Assert.NotNull(Blackboard.Instance.Mission);

		// A tab closes the open vehicle menu and shows its items.
		Scene.Press(s.menu.buttonVehiculos);
		Assert.True(s.cars.gameObject.activeSelf);
		Scene.Press(s.menu.buttonFrontal);
		Assert.False(s.cars.gameObject.activeSelf);
		// No frontal item is fitted, so the first one is shown.
		Assert.Equal(LocalizationManager.getInstance().GetText(Data.GetItemNameKey(Data.Id.FrontalSteelWall)), Scene.Shown(ItemSelectionMenu.itemTitle));

		// Escape goes back to the garage from anywhere.
		Input.SetKey(KeyCode.Escape, true);
		Host.Step(0.02f);
		Assert.False(s.items.gameObject.activeSelf);
		Assert.False(s.menu.panelCheckPoint.activeSelf);
	}

	[Fact]
	public void J03_FirstVisitPaysABonusOnceAndHintsFollowPrices()
	{
		// A new GameState replaces the constructor's one, so this test makes the first visit
		// itself and the first-upgrade hint shows; EnableRegularGame is applied again to the new
		// state.
		Blackboard.Instance.gameState = new GameState();
		Blackboard.Instance.EnableRegularGame();
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		Assert.Equal(250, Blackboard.Instance.GetCoinsCount());
		Assert.True(s.items.transform.Find("ShowFirstUpgrade").gameObject.activeSelf);

		// The next start reads the bonus back and pays no second one.
		Restart();
		s = GarageScene.Build();
		Host.Run(0.5f);
		Assert.Equal(250, Blackboard.Instance.GetCoinsCount());
		Assert.False(s.items.transform.Find("ShowFirstUpgrade").gameObject.activeSelf);

		// The hints light only while something costs less than the balance.
		Blackboard.Instance.DecreaseCoinsCount(150);
		// 250 - 150 leaves 100 coins, and both hints go out; after 5900 more the balance is 6000
		// and both light. BackGarage is called after each change to re-evaluate them.
		s.menu.BackGarage();
		Assert.False(s.menu.exclamacionVehiculo.activeSelf);
		Assert.False(s.menu.exclamacionItem.activeSelf);
		Blackboard.Instance.IncreaseCoinsCount(5900);
		s.menu.BackGarage();
		Assert.True(s.menu.exclamacionVehiculo.activeSelf);
		Assert.True(s.menu.exclamacionItem.activeSelf);
	}

	/// <summary>
	/// Finds a child of the menu by path and returns its UIControl, so tests can press buttons that
	/// have no field.
	/// </summary>
	static UIControl Control(Component menu, string path)
	{
		return menu.transform.Find(path).GetComponent<UIControl>();
	}

	[Fact]
	public void J04_OnlyUnlockedVehiclesBecomeCurrent()
	{
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		Scene.Press(s.menu.buttonVehiculos);
		Scene.Press(Control(s.cars, "Button Van"));
		// A locked car is shown but not made current: the Van's model is active while the Pontiac
		// stays current.
		Assert.True(s.garage.vehiclesList[1].activeSelf);
		Assert.False(s.garage.vehiclesList[0].activeSelf);
		Assert.Equal(Data.VehicleId.Pontiac, Blackboard.Instance.GetCurrentVehicleId());
		// A locked vehicle hides the upgrade tabs and offers its price.
		Assert.False(s.menu.buttonArmas.gameObject.activeSelf);
		Assert.True(ChangeCarMenu.coinsButton.gameObject.activeSelf);
		Scene.Press(Control(s.cars, "Back Button"));
		Assert.True(s.garage.vehiclesList[0].activeSelf);

		// The arrows show with the upgrades menu and do nothing while its item panel is open.
		Blackboard.Instance.UnlockVehicle(Data.VehicleId.Jeep);
		// With the Jeep unlocked, the browsing below has one unlocked car besides the Pontiac.
		Scene.Press(s.menu.buttonMejorasMenu);
		// The upgrades menu has its item panel open, so the right arrow leaves car 0 in place.
		Scene.Press(s.menu.buttonRight);
		Assert.True(s.garage.vehiclesList[0].activeSelf);

		// With the vehicle view they step through the vehicles; an unlocked one is kept.
		Scene.Press(s.menu.buttonVehiculos);
		// From the Pontiac, right goes to the Van (locked, only shown), then to the Jeep
		// (unlocked, made current).
		Scene.Press(s.menu.buttonRight);
		Scene.Press(s.menu.buttonRight);
		Assert.Equal(Data.VehicleId.Jeep, Blackboard.Instance.GetCurrentVehicleId());
		Assert.Equal(Blackboard.Instance.GetVehicleName(Data.VehicleId.Jeep), s.menu.NombreCoche.text);
		Assert.True(s.garage.vehiclesList[2].activeSelf);
		// Left three times from the Jeep gives the Van, the Pontiac (current again), then wraps to
		// index 4, the locked Tank, so the Pontiac stays current.
		Scene.Press(s.menu.buttonLeft);
		Scene.Press(s.menu.buttonLeft);
		Scene.Press(s.menu.buttonLeft);
		Assert.True(s.garage.vehiclesList[4].activeSelf);
		Assert.Equal(Data.VehicleId.Pontiac, Blackboard.Instance.GetCurrentVehicleId());
	}

	[Fact]
	public void J05_UnlockAVehicleWithCoins()
	{
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		Scene.Press(s.menu.buttonVehiculos);
		Scene.Press(Control(s.cars, "Button Van"));

		// Too few coins: the credits store opens and nothing is bought.
		Blackboard.Instance.IncreaseCoinsCount(100);
		// 100 coins are too few for the Van.
		Scene.Press(ChangeCarMenu.coinsButton);
		Assert.True(s.shop.creditsStorePopup.gameObject.activeSelf);
		Assert.True(Blackboard.Instance.IsVehicleLocked(Data.VehicleId.Van));

		// The balance goes from 6000 to 1000 with this purchase.
		Blackboard.Instance.IncreaseCoinsCount(5900);
		Scene.Press(ChangeCarMenu.coinsButton);
		Assert.Equal(1000, Blackboard.Instance.GetCoinsCount());
		Assert.Equal(Data.VehicleId.Van, Blackboard.Instance.GetCurrentVehicleId());
		Assert.False(s.cars.transform.Find("Button Van/Locked").gameObject.activeSelf);
		// Chosen again, the bought Van is not greyed out though it costs more than is left.
		Scene.Press(Control(s.cars, "Button Van"));
		Assert.False(ChangeCarMenu.relleno.gameObject.activeSelf);
		// After a restart on the same data, both the unlock and the balance are read back.
		Restart();
		Assert.False(Blackboard.Instance.IsVehicleLocked(Data.VehicleId.Van));
		Assert.Equal(1000, Blackboard.Instance.GetCoinsCount());
	}

	[Fact]
	public void J06_TenVideosUnlockTheTank()
	{
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		Scene.Press(s.menu.buttonVehiculos);
		Scene.Press(Control(s.cars, "Button Tank"));

		// No video to show: the no-video popup.
		FyberPlugin.Fyber.NoFill = true;
		// With no fill, the press shows the no-video popup and hides the loading overlay; the
		// count of 9 after nine later presses shows it was not counted.
		Scene.Press(ChangeCarMenu.coinsButton);
		Host.Run(0.1f);
		Assert.True(GarageManager.popUpNoVideo.activeSelf);
		Assert.False(GarageManager.LoadingVideoGarage.activeSelf);
		GarageManager.popUpNoVideo.SetActive(false);

		FyberPlugin.Fyber.NoFill = false;
		// Nine watched videos bring ContadorVideo to 9 and the button text to the 1 still needed;
		// the tenth unlocks the Tank and makes it current.
		for (int i = 0; i < 9; i++)
		{
			Scene.Press(ChangeCarMenu.coinsButton);
			Host.Run(0.1f);
		}
		Assert.Equal(9, PlayerPrefs.GetInt("ContadorVideo"));
		Assert.Equal("1", ChangeCarMenu.coinsButton.transform.Find("Text").GetComponent<exSpriteFont>().text);
		Assert.True(Blackboard.Instance.IsVehicleLocked(Data.VehicleId.Tank));
		Scene.Press(ChangeCarMenu.coinsButton);
		Host.Run(0.1f);
		Assert.False(Blackboard.Instance.IsVehicleLocked(Data.VehicleId.Tank));
		Assert.Equal(Data.VehicleId.Tank, Blackboard.Instance.GetCurrentVehicleId());
	}

	static SpriteButton ItemButton(GarageScene s, string name)
	{
		return s.items.transform.Find(name).GetComponent<SpriteButton>();
	}

	[Fact]
	public void J07_BrowsingEquipsOnlyUnlockedItems()
	{
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		// The grenade launcher is unlocked but the shotgun between it and the machine gun is not.
		Blackboard.Instance.UnlockItem(Data.Id.GrenadeLauncher);
		Scene.Press(s.menu.buttonMejorasMenu);

		// The locked shotgun is only previewed.
		Scene.Press(s.items.moveRight2);
		Assert.True(s.garage.weaponItemList[Data.Id.Shotgun - Data.Id.MachineGun].activeSelf);
		Assert.False(s.garage.weaponItemList[0].activeSelf);
		Assert.Equal(Data.Id.MachineGun, Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Weapon));

		// The second step right lands on the unlocked grenade launcher, which is equipped at once
		// and shows the upgrade bar.
		Scene.Press(s.items.moveRight2);
		Assert.Equal(Data.Id.GrenadeLauncher, Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Weapon));
		Assert.Equal(LocalizationManager.getInstance().GetText(Data.GetItemNameKey(Data.Id.GrenadeLauncher)), Scene.Shown(ItemSelectionMenu.itemTitle));
		Assert.True(s.items.transform.Find("UpgradeBar").gameObject.activeSelf);

		// Back past the first item wraps to the last.
		Scene.Press(s.items.moveLeft2);
		// From the grenade launcher the steps give the shotgun, the machine gun, then a wrap to
		// the locked flame thrower, so the machine gun stays equipped.
		Scene.Press(s.items.moveLeft2);
		Scene.Press(s.items.moveLeft2);
		Assert.True(s.garage.weaponItemList[Data.Id.FlameThrower - Data.Id.MachineGun].activeSelf);
		Assert.Equal(Data.Id.MachineGun, Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Weapon));

		// The frontal spikes show their damage row.
		Scene.Press(s.menu.buttonFrontal);
		Scene.Press(s.items.moveRight2);
		Assert.Equal(LocalizationManager.getInstance().GetText(Data.GetItemNameKey(Data.Id.FrontalSpikes)), Scene.Shown(ItemSelectionMenu.itemTitle));
		// Stat2 is the second stat row built by GarageScene; for the spikes it reads 15.
		Assert.Equal("15", GameObject.Find("Stat2").GetComponent<exSpriteFont>().text);
	}

	[Fact]
	public void J08_UnlockItemsWithCoinsOrCredits()
	{
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		Blackboard.Instance.IncreaseCoinsCount(500);
		Blackboard.Instance.IncreaseCreditsCount(5);
		Scene.Press(s.menu.buttonMejorasMenu);
		Scene.Press(s.items.moveRight2);

		// Too few coins: the tap does nothing; too few credits: the store opens.
		Scene.Press(ItemSelectionMenu.coinsButton);
		// 500 coins don't cover the shotgun and 5 credits don't cover its credit price: the coin
		// press changes nothing, the credit press opens the store.
		Scene.Press(ItemButton(s, "CreditsButton"));
		Assert.False(Blackboard.Instance.IsItemUnlocked(Data.Id.Shotgun));
		Assert.Equal(500, Blackboard.Instance.GetCoinsCount());
		Assert.True(s.shop.creditsStorePopup.gameObject.activeSelf);

		Blackboard.Instance.IncreaseCoinsCount(1000);
		// Stepping left and back reselects the shotgun once the balance is 1500; the purchase
		// leaves 500, so it costs 1000 coins.
		Scene.Press(s.items.moveLeft2);
		Scene.Press(s.items.moveRight2);
		Scene.Press(ItemSelectionMenu.coinsButton);
		Assert.True(Blackboard.Instance.IsItemUnlocked(Data.Id.Shotgun));
		Assert.Equal(500, Blackboard.Instance.GetCoinsCount());
		Assert.Equal(Data.Id.Shotgun, Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Weapon));

		Scene.Press(s.menu.buttonFrontal);
		// The frontal tab opens on the steel wall, which the 5 credits buy exactly, leaving 0; it
		// is fitted and its scroll-bar lock is hidden.
		Scene.Press(ItemButton(s, "CreditsButton"));
		Assert.True(Blackboard.Instance.IsItemUnlocked(Data.Id.FrontalSteelWall));
		Assert.Equal(0, Blackboard.Instance.GetCreditsCount());
		Assert.True(s.garage.frontalItemList[0].activeSelf);
		Assert.Equal(Data.Id.FrontalSteelWall, Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Frontal));
		Assert.False(GameObject.Find("ScrollBarFrontal").transform.Find("Viewport/Content/ButtonFrontalSteelWall/Locked").gameObject.activeSelf);
	}

	[Fact]
	public void J09_UpgradesRaiseTheLevelUpToTheMaximum()
	{
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		// 300 coins fall to 50 when the machine gun goes up to level 1, a cost of 250.
		Blackboard.Instance.IncreaseCoinsCount(300);
		Blackboard.Instance.IncreaseCreditsCount(5);
		Scene.Press(s.menu.buttonMejorasMenu);
		Scene.Press(ItemSelectionMenu.coinsButton);
		Assert.Equal(1, Blackboard.Instance.GetItemLevel(Data.Id.MachineGun));
		Assert.Equal(50, Blackboard.Instance.GetCoinsCount());

		// Attributes: health goes up for credits and is saved.
		Scene.Press(s.menu.buttonMejoras);
		int life = Blackboard.Instance.GetCurrentLifeLevel();
		// The 5 credits pay for one health level, leaving 0.
		Scene.Press(ItemButton(s, "CreditsButton"));
		Assert.Equal(life + 1, Blackboard.Instance.GetCurrentLifeLevel());
		Assert.Equal(0, Blackboard.Instance.GetCreditsCount());
		// The car keeps its weapon: an attribute is not fitted to a slot.
		Assert.True(s.garage.weaponItemList[0].activeSelf);
		// The raised level survives a restart, so it was saved.
		Restart();
		Assert.Equal(life + 1, Blackboard.Instance.GetCurrentLifeLevel());

		// At the top level no upgrade is offered or made.
		while (Blackboard.Instance.GetCurrentLifeLevel() < Blackboard.MAX_ITEM_LEVEL)
			Blackboard.Instance.IncreaseCurrentLifeLevel();
		// Levels are raised directly up to MAX_ITEM_LEVEL before the scene is built again with 100
		// credits on hand.
		Blackboard.Instance.IncreaseCreditsCount(100);
		s = GarageScene.Build();
		Host.Run(0.5f);
		Scene.Press(s.menu.buttonMejorasMenu);
		Scene.Press(s.menu.buttonMejoras);
		Host.Step(0.02f);
		// At the top level the price button is hidden and the comprado marker shows instead.
		Assert.False(ItemSelectionMenu.coinsButton.gameObject.activeSelf);
		Assert.True(ItemSelectionMenu.comprado.gameObject.activeSelf);
		// A direct UpgradeStat call still leaves 100 credits, so nothing is charged at the
		// maximum.
		s.garage.UpgradeStat(Data.Id.HealthAttribute, Data.VehicleId.Pontiac, true);
		Assert.Equal(100, Blackboard.Instance.GetCreditsCount());
	}

	[Fact]
	public void J10_LevelSelectLoadsTheArenaAndUnlocksTheVolcano()
	{
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		s.levels.Show();
		// 20 credits fall short of the volcano; 30 suffice and the unlock leaves 5, a price of 25.
		Blackboard.Instance.IncreaseCreditsCount(20);

		// Too few credits: the store opens and the volcano stays locked.
		Scene.Press(Control(s.levels, "Button Ice"));
		Assert.True(s.shop.creditsStorePopup.gameObject.activeSelf);
		Assert.False(Blackboard.Instance.GetVolcanoUnlocked());
		Blackboard.Instance.IncreaseCreditsCount(10);
		Scene.Press(Control(s.levels, "Button Ice"));
		Assert.True(Blackboard.Instance.GetVolcanoUnlocked());
		Assert.Equal(5, Blackboard.Instance.GetCreditsCount());
		Assert.False(s.levels.transform.Find("Button Ice/Locked").gameObject.activeSelf);

		// The first tap selects, the second loads.
		Scene.Press(Control(s.levels, "Button Desert"));
		// The first tap only sets CurrentScenario; two seconds pass without a load, and the second
		// tap loads the Desert.
		Assert.Equal(Data.LevelId.Desert, Blackboard.Instance.CurrentScenario);
		Host.Run(2f);
		Assert.NotEqual("Desert", Application.loadedLevelName);
		Scene.Press(Control(s.levels, "Button Desert"));
		Host.Run(2f);
		Assert.Equal("Desert", Application.loadedLevelName);
		Restart();
		Assert.True(Blackboard.Instance.GetVolcanoUnlocked());
	}

	[Fact]
	public void J11_PlayStartsFromTheChosenCheckpoint()
	{
		// With checkpoint 8 reached, the buttons read 9, 6, 3 and 1, and the price reads 0 until a
		// wave is chosen.
		Blackboard.Instance.SetMaxCheckpoint(8);
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		Scene.Press(s.menu.playButton);
		Host.Step(0.02f);
		Assert.True(s.menu.panelCheckPoint.activeSelf);
		Assert.Equal(new[] { "9", "6", "3", "1" }, System.Array.ConvertAll(s.checkpoint.textoBotonesCheckPoint, t => t.text));
		Assert.Equal("0", s.checkpoint.textoPrecio.text);

		// Wave 9 costs 3 credits; with 2 nothing loads.
		Blackboard.Instance.IncreaseCreditsCount(2);
		// Button 0 is wave 9; its price of 3 shows in red while only 2 credits are held.
		s.checkpoint.botonesCheckPoint[0].onClick.Invoke();
		Host.Step(0.02f);
		Assert.Equal("3", s.checkpoint.textoPrecio.text);
		Assert.Equal(Color.red, s.checkpoint.textoPrecio.color);
		s.checkpoint.goCheckPoint.onClick.Invoke();
		// With the price not covered, no scene data is set and no credits are taken.
		Assert.Null(Blackboard.Instance.CurrentSceneData);
		Assert.Equal(2, Blackboard.Instance.GetCreditsCount());

		// 2 + 3 = 5 credits; starting wave 9 leaves 2, so 3 are charged, and it loads with
		// currentZombieBurst 8, one below the wave shown.
		Blackboard.Instance.IncreaseCreditsCount(3);
		s.checkpoint.goCheckPoint.onClick.Invoke();
		Assert.Equal(2, Blackboard.Instance.GetCreditsCount());
		Host.Run(2f);
		Assert.Equal("Desert", Application.loadedLevelName);
		Assert.Equal(8, Blackboard.Instance.CurrentSceneData.currentZombieBurst);

		// A watched video starts the chosen wave for free.
		Restart();
		s = GarageScene.Build();
		Host.Run(0.5f);
		Scene.Press(s.menu.playButton);
		Host.Step(0.02f);
		// Button 1 is wave 6; after the video the Arena loads at currentZombieBurst 5, again one
		// below the wave shown.
		s.checkpoint.botonesCheckPoint[1].onClick.Invoke();
		s.checkpoint.botonVideo.onClick.Invoke();
		Host.Run(2f);
		Assert.Equal("Arena", Application.loadedLevelName);
		Assert.Equal(5, Blackboard.Instance.CurrentSceneData.currentZombieBurst);
		Assert.Equal(0, Blackboard.Instance.GetCreditsCount());
	}

	[Fact]
	public void J12_OptionsSwitchSoundMusicAndLanguage()
	{
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		Scene.Press(s.menu.buttonMejorasMenu);
		Scene.Press(s.menu.optionsButton);
		Host.Step(0.02f);
		Assert.True(s.options.gameObject.activeSelf);
		// The garage's menu music is the track playing when the options open.
		Assert.Equal(s.garage.menuMusic, MusicManager.Instance.getCurrentMusic());

		Scene.Press(s.options.soundButton);
		Assert.False(Blackboard.Instance.IsSoundOn());
		Scene.Press(s.options.musicButton);
		Assert.False(Blackboard.Instance.IsMusicOn());
		// One step after the music is switched off, the source's volume is 0; once it is switched
		// back on, a second of steps raises it above 0.
		Host.Step(0.02f);
		Assert.Equal(0f, MusicManager.Instance.GetComponentInChildren<AudioSource>().volume);
		Scene.Press(s.options.musicButton);
		Assert.True(Blackboard.Instance.IsMusicOn());
		Host.Run(1f);
		Assert.True(MusicManager.Instance.GetComponentInChildren<AudioSource>().volume > 0f);

		// Spanish, then English; after Italian it wraps to Spanish.
		Assert.Equal("Ametralladora", Scene.Shown(ItemSelectionMenu.itemTitle));
		// Idioma 1 is Spanish and 2 English; four more presses return to 1, so the button cycles
		// through five languages.
		Scene.Press(s.options.languageButton);
		Host.Step(0.02f);
		Assert.Equal(2, PlayerPrefs.GetInt("Idioma"));
		Assert.Equal("Machine gun", Scene.Shown(ItemSelectionMenu.itemTitle));
		for (int i = 0; i < 4; i++)
			Scene.Press(s.options.languageButton);
		Host.Step(0.02f);
		Assert.Equal(1, MainMenu.lengua);
		Assert.Equal("Ametralladora", Scene.Shown(ItemSelectionMenu.itemTitle));
	}

	[Fact]
	public void J13_MissionButtonShowsTheMission()
	{
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		// No mission exists until the button is pressed; the press creates one and opens its
		// panel.
		Assert.Null(Blackboard.Instance.Mission);
		MissionProgressMenu panel = s.missionPanel;
		UIControl button = GameObject.Find("MissionProgressButton").GetComponent<UIControl>();
		Scene.Press(button);
		Mission mission = Blackboard.Instance.Mission;
		Assert.NotNull(mission);
		Assert.True(panel.gameObject.activeSelf);
		Assert.EndsWith("#1", Scene.Shown(panel.labelCurrentMission));
		// The panel shows three objectives, each as its phrase with both flags false.
		for (int i = 0; i < 3; i++)
			Assert.Equal(mission.objectives[i].GetPhrase(false, false), Scene.Shown(panel.objectiveLabel[i]));

		// Pressed again it hides; the mission is kept.
		Scene.Press(button);
		Assert.False(panel.gameObject.activeSelf);
		// The third press shows the same mission object again, and a restart still reads a mission
		// back.
		Scene.Press(button);
		Assert.Same(mission, Blackboard.Instance.Mission);
		Restart();
		Assert.NotNull(Blackboard.Instance.Mission);
	}
}
