/*
 * Drives a popup with exit, buy and restore buttons: while enabled it shows the price from
 * Blackboard.storeProductsPrice[4] and listens to the buttons' onTouch events. Buy and restore
 * each shake the touched button, open loadingPopup with localization keys, hand the request to
 * Blackboard and then hide this popup, leaving loadingPopup showing.
 */
using UnityEngine;

public class PopUpRemoveAds : MonoBehaviour
{
	public SpriteButton exitButton;

	public SpriteButton buyButton;
	
	// Restore IAPs 1.2
	public SpriteButton restoreButton;
	public PopUpLoading loadingPopup;

	public exSpriteFont price;

	void Start()
	{
		transform.localScale = Vector3.one;
		LocalizationManager.getInstance().forcedLoadLanguageEvent();
	}

	void OnEnable()
	{
		// The price text is refreshed on every enable, so it picks up prices that arrive while the
		// popup is hidden.
		Utils.UpdateText(price, Blackboard.storeProductsPrice[4].ToString());
		if (exitButton != null)
		{
			exitButton.onTouch += ExitOnTouch;
		}
		
		if (buyButton != null)
		{
			buyButton.onTouch += BuyOnTouch;
		}
		
		if (restoreButton != null)
		{
			restoreButton.onTouch += RestoreOnTouch;
		}
	}

	void OnDisable()
	{
		// Mirrors OnEnable so that re-enabling never stacks a second handler on the same button.
		if (exitButton != null)
		{
			exitButton.onTouch -= ExitOnTouch;
		}

		if (buyButton != null)
		{
			buyButton.onTouch -= BuyOnTouch;
		}
		
		// Restore IAPs 1.2
		if (restoreButton != null)
		{
			restoreButton.onTouch -= RestoreOnTouch;
		}
	}

	void Update()
	{
		
	}

	void ExitOnTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		iTween.ShakeScale(_sender, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 0.5f, "ignoretimescale", true));
		Deactivate();
	}
	
	void BuyOnTouch(DeviceInput _touchInfo, GameObject _sender)
	{
		iTween.ShakeScale(_sender, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 0.5f, "ignoretimescale", true));
		
		// Restore IAPs 1.2		
		loadingPopup.Activate("PURCHASE_LOADING_TITLE","PURCHASE_LOADING_MESSAGE",null);
		
		Blackboard.Instance.BuyProduct(Blackboard.ProductId.AdsFree);
		Deactivate();
	}

	// Restore IAPs 1.2
	void RestoreOnTouch (DeviceInput _touchInfo, GameObject _sender)
	{
		iTween.ShakeScale(_sender, iTween.Hash("x", 0.2f, "y", 0.2f, "time", 0.5f, "ignoretimescale", true));
		
		loadingPopup.Activate("RESTOREINAPP","RESTOREINAPPLOADINGMESSAGE",null);
		
		Blackboard.Instance.RestoreIAPs();
		
		Deactivate();
	}

	public void Activate()
	{
		// Resetting scale first makes the popup reopen at normal size whatever a shake tween left
		// behind.
		transform.localScale = Vector3.one;
		gameObject.SetActiveRecursively(true);
		LocalizationManager.getInstance().forcedLoadLanguageEvent();
	}

	public void Deactivate()
	{
		transform.localScale = Vector3.one;
		gameObject.SetActiveRecursively(false);
	}
}
