using UnityEngine;

/// <summary>
/// The garage configure panel: each category opens the item selection menu in its mode; the
/// vehicle, mission and garage views close it.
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
	}

	private void ShowItems(ItemSelectionMenu.MenuMode _mode)
	{
		itemSelectionMenu.gameObject.SetActive(true);
		itemSelectionMenu.Show(_mode);
	}

	private void HideItems()
	{
		itemSelectionMenu.gameObject.SetActive(false);
	}
}
