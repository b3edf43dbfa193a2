using UnityEngine;

/// <summary>
/// The garage configure panel: each category opens the item selection menu in its mode; the
/// vehicle, mission and garage views close it and put the car's own items back, and the mission
/// view shows the mission panel.
/// </summary>
public class ConfigureMenu : MonoBehaviour
{
	public ItemSelectionMenu itemSelectionMenu;

	public void Show()
	{
		gameObject.SetActive(true);
	}

	public void ShowFirstUpgrade(bool _show = true)
	{
		itemSelectionMenu.ShowFirstUpgrade(_show);
	}

	public void ShowWeapons()
	{
		ShowItems(ItemSelectionMenu.MenuMode.Weapons);
	}

	public void ShowFrontal()
	{
		ShowItems(ItemSelectionMenu.MenuMode.FrontItems);
	}

	public void ShowLateral()
	{
		ShowItems(ItemSelectionMenu.MenuMode.LateralItems);
	}

	public void ShowMejoras()
	{
		ShowItems(ItemSelectionMenu.MenuMode.Attributes);
	}

	public void ShowGarage()
	{
		HideItems();
	}

	public void ShowVehiculos()
	{
		HideItems();
	}

	public void ShowMisiones()
	{
		HideItems();
		(FindObjectOfType(typeof(ShowMissionProgressMenu)) as ShowMissionProgressMenu).ShowMission();
	}

	private void ShowItems(ItemSelectionMenu.MenuMode _mode)
	{
		itemSelectionMenu.gameObject.SetActive(true);
		itemSelectionMenu.Show(_mode);
	}

	private void HideItems()
	{
		itemSelectionMenu.gameObject.SetActive(false);
		(FindObjectOfType(typeof(GarageManager)) as GarageManager).ActivateItems(true);
	}
}
