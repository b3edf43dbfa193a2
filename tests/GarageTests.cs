using UnityEngine;
using Xunit;

public class GarageTests : GameTest
{
	public GarageTests()
	{
		Blackboard.Instance.EnableRegularGame();
		Blackboard.Instance.SetFirstUpgradeConsumed();
	}

	static string Shown(BravoText label)
	{
		return label.GetComponent<exSpriteFont>().text;
	}

	[Fact]
	public void J02_GarageTabsOpenTheirPanels()
	{
		GarageScene s = GarageScene.Build();
		Host.Run(0.5f);
		Assert.False(MainMenu.flechaAtras.activeSelf);

		// The upgrades menu opens the weapons with the four tabs.
		Scene.Press(s.menu.buttonMejorasMenu);
		Assert.True(s.items.gameObject.activeSelf);
		Assert.True(s.menu.buttonLateral.gameObject.activeSelf);
		Assert.True(MainMenu.flechaAtras.activeSelf);
		Assert.False(MainMenu.orbitalCamera.enabled);
		Data.Id weapon = Blackboard.Instance.GetCurrentItem(VehicleConfiguration.ItemSlot.Weapon);
		Assert.Equal(LocalizationManager.getInstance().GetText(Data.GetItemNameKey(weapon)), Shown(ItemSelectionMenu.itemTitle));
		Quaternion before = MainMenu.gameCamera.transform.rotation;
		Host.Run(0.5f);
		Assert.NotEqual(before, MainMenu.gameCamera.transform.rotation);
		Scene.Press(s.menu.buttonBackGarage);
		Assert.False(s.items.gameObject.activeSelf);
		Assert.False(MainMenu.flechaAtras.activeSelf);
		Assert.True(MainMenu.orbitalCamera.enabled);

		// A tab closes the open vehicle menu and shows its items.
		Scene.Press(s.menu.buttonVehiculos);
		Assert.True(s.cars.gameObject.activeSelf);
		Scene.Press(s.menu.buttonFrontal);
		Assert.False(s.cars.gameObject.activeSelf);
		// No frontal item is fitted, so the first one is shown.
		Assert.Equal(LocalizationManager.getInstance().GetText(Data.GetItemNameKey(Data.Id.FrontalSteelWall)), Shown(ItemSelectionMenu.itemTitle));

		// Escape goes back to the garage from anywhere.
		Input.SetKey(KeyCode.Escape, true);
		Host.Step(0.02f);
		Assert.False(s.items.gameObject.activeSelf);
		Assert.False(s.menu.panelCheckPoint.activeSelf);
	}

	[Fact]
	public void J03_FirstVisitPaysABonusOnceAndHintsFollowPrices()
	{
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
		Blackboard.Instance.DecreaseCoinsCount(250);
		s.menu.BackGarage();
		Assert.False(s.menu.exclamacionVehiculo.activeSelf);
		Assert.False(s.menu.exclamacionItem.activeSelf);
		Blackboard.Instance.IncreaseCoinsCount(6000);
		s.menu.BackGarage();
		Assert.True(s.menu.exclamacionVehiculo.activeSelf);
		Assert.True(s.menu.exclamacionItem.activeSelf);
	}
}
