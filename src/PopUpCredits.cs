/*
 * Drives a credits store panel with four pack buttons, an optional offerwall button and a cancel
 * button; each pack's price and amount labels come from the stored product tables. Tapping a pack
 * requests a store purchase chosen by the tapped object's name and saves the game. Cancel restores
 * whichever menu buttons suit the current screen, hides the panel and shows the revive menu if a
 * Hud exists. Update keeps the offerwall button visible only while an offerwall is cached. Tweens
 * ignore time scale, so they still run while the game is paused.
 */
using UnityEngine;
using System;

public class PopUpCredits : MonoBehaviour 
{
	/// <summary>
	/// Receives the product request made in PurchaseCreditsOnTouch.
	/// </summary>
	public Purchaser	purchase;
	public SpriteButton credtis1Button;
	public SpriteButton credtis2Button;
	public SpriteButton credtis3Button;
	public SpriteButton credtis4Button;

    public GameObject nombreCoche;

    public SpriteButton offerwallButton;
    public BravoTextEx2D offerwallLeftTitle;

    public GameObject limitedOffer;
    public exSpriteFont limitedOfferTimer;
    public exSpriteFont limitedOfferTitle;
    public exSpriteFont limitedOfferDescription;

    /// <summary>
    /// Menu button group that CancelOnTouch shows again only when none of the three menus below is
    /// active.
    /// </summary>
    public GameObject botonesMenu;
    public SpriteButton cancelButton;

	MainMenu mainMenu;
    public GameObject itemSelectionMenu;
    public GameObject changeCarMenu;
    public GameObject misionProgressMenu;

    int limitedOfferPrevSec = -1;

    public event Action onPurchase;
    public event Action onChange;
    public event Action onCancel;

	void Start () 
	{
		transform.localScale = Vector3.one;
		UpdatePrices();
	}

    /// <summary>
    /// Entries 0 to 3 of the price and credit tables map to buttons 1 to 4 in order, so both tables
    /// need at least four entries. Each button looks up its labels through children named
    /// Price_Text and Coins_Text.
    /// </summary>
    public void UpdatePrices()
    {
        //PRECIO
        Utils.UpdateText(credtis1Button.transform.FindChild("Price_Text"), Blackboard.storeProductsPrice[0].ToString());
        Utils.UpdateText(credtis2Button.transform.FindChild("Price_Text"), Blackboard.storeProductsPrice[1].ToString());
        Utils.UpdateText(credtis3Button.transform.FindChild("Price_Text"), Blackboard.storeProductsPrice[2].ToString());
        Utils.UpdateText(credtis4Button.transform.FindChild("Price_Text"), Blackboard.storeProductsPrice[3].ToString());

        Utils.UpdateText(credtis1Button.transform.FindChild("Coins_Text"), Blackboard.storeProductsCredits[0].Value.ToString());
        Utils.UpdateText(credtis2Button.transform.FindChild("Coins_Text"), Blackboard.storeProductsCredits[1].Value.ToString());
        Utils.UpdateText(credtis3Button.transform.FindChild("Coins_Text"), Blackboard.storeProductsCredits[2].Value.ToString());
        Utils.UpdateText(credtis4Button.transform.FindChild("Coins_Text"), Blackboard.storeProductsCredits[3].Value.ToString());
    }

    void OnEnable()
	{
		credtis1Button.onTouch += PurchaseCreditsOnTouch;
		credtis2Button.onTouch += PurchaseCreditsOnTouch;
		credtis3Button.onTouch += PurchaseCreditsOnTouch;
		credtis4Button.onTouch += PurchaseCreditsOnTouch;

        if(offerwallButton != null)
            offerwallButton.onTouch += OpenOfferwallOnTouch;

		cancelButton.onTouch += CancelOnTouch;

        LocalizationManager.getInstance().forcedLoadLanguageEvent();
        // Labels are refreshed on every enable as well as in Start, so prices that change later
        // appear the next time the panel opens.
        UpdatePrices();
    }

	void OnDisable()
	{
		credtis1Button.onTouch -= PurchaseCreditsOnTouch;
		credtis2Button.onTouch -= PurchaseCreditsOnTouch;
		credtis3Button.onTouch -= PurchaseCreditsOnTouch;
		credtis4Button.onTouch -= PurchaseCreditsOnTouch;

        if (offerwallButton != null)
            offerwallButton.onTouch -= OpenOfferwallOnTouch;

        cancelButton.onTouch -= CancelOnTouch;
	}

	void Update () 
	{
        // The XOR is true only when the button's active state differs from the cached flag, so the
        // hierarchy is toggled only on a change rather than every frame; the left title follows
        // the same flag.
        if (offerwallButton != null && (offerwallButton.gameObject.activeSelf ^ BurstlyBinding.GetOfferwallCached()))
        {
            Utils.SetActiveRecursively(offerwallButton, BurstlyBinding.GetOfferwallCached());
            Utils.SetActiveRecursively(offerwallLeftTitle.gameObject, BurstlyBinding.GetOfferwallCached());
        }
    }

	public void CancelOnTouch( DeviceInput _touchInfo, GameObject _sender ) 
	{
        // If the item selection, car change or mission progress menu is open, the menu buttons
        // stay hidden; otherwise they are shown.
        if (itemSelectionMenu.activeSelf == true)
        {
            botonesMenu.SetActive(false);
        }

        else if (changeCarMenu.activeSelf == true)
        {
            botonesMenu.SetActive(false);
        }

        else if (misionProgressMenu.activeSelf == true)
        {
            botonesMenu.SetActive(false);
        }
        else
        {
            botonesMenu.SetActive(true);
        }

        iTween.ShakeScale(cancelButton.gameObject,
						  iTween.Hash("x", 0.2f,
						              "y", 0.2f,
						              "z", 0.2f,
						              "time", 0.5f,
						              "ignoretimescale", true) );
		if(onCancel != null)
		{
			onCancel();
		}
		
		if(Time.timeScale <= 0.0f)
		{
			Deactivate();
		}

        nombreCoche.SetActive(true);
		credtis1Button.Enable = false;
		credtis2Button.Enable = false;
		credtis3Button.Enable = false;
		credtis4Button.Enable = false;

        //Deshabilito el boton
        if (offerwallButton != null)
            offerwallButton.Enable = false;

		cancelButton.Enable = false;
		StatsMenu.noActivoShop = false;

        gameObject.SetActiveRecursively(false);

        // If a Hud is present in the scene, its revive menu is shown again after the store closes.
        Hud hud = FindObjectOfType(typeof(Hud)) as Hud;
        if (hud != null)
        {
            hud.ShowReviveMenu();
        }
	}

	void PurchaseCreditsOnTouch( DeviceInput _touchInfo, GameObject _sender ) 
	{
		iTween.ShakeScale(_sender,
						  iTween.Hash("x", 0.2f,
						              "y", 0.2f,
						              "z", 0.2f,
						              "time", 0.5f,
						              "ignoretimescale", true) );

		// The pack is chosen by the tapped object's name, so the buttons must be named Pack_1 to
		// Pack_4. Any other name starts no purchase and saves nothing, but the steps below still
		// run.
		switch(_sender.name)
		{
			case "Pack_1":
                purchase.BuyProduct("com.elmenex.riprally.zombierace.gems100");
                Blackboard.Instance.SaveGame(); 
                break;
            case "Pack_2":
                purchase.BuyProduct("com.elmenex.riprally.zombierace.gems500");
                Blackboard.Instance.SaveGame();
                break;
            case "Pack_3":
                purchase.BuyProduct("com.elmenex.riprally.zombierace.gems1000");
                Blackboard.Instance.SaveGame();
                break;
            case "Pack_4":
                purchase.BuyProduct("com.elmenex.riprally.zombierace.gems2500");
                Blackboard.Instance.SaveGame();
                break;
        }

        if(Time.timeScale <= 0.0f)
        { 
            Deactivate();
        }

        // After a pack tap, the pack and offerwall buttons stay disabled while Cancel stays
        // enabled, so only closing remains possible until Activate runs again.
        credtis1Button.Enable = false;
        credtis2Button.Enable = false;
        credtis3Button.Enable = false;
        credtis4Button.Enable = false;

        //Deshabilito el boton
        if (offerwallButton != null)
            offerwallButton.Enable = false;

        cancelButton.Enable = true;
    }

    void OpenOfferwallOnTouch( DeviceInput _touchInfo, GameObject _sender ) 
	{
        // The flag passed is true when no GameObject named Hud is found in the scene.
        BurstlyBinding.ShowOfferwall(GameObject.Find("Hud") == null);
    }

	public void Activate()
	{         
        gameObject.SetActiveRecursively(true);

		credtis1Button.Enable = true;
		credtis2Button.Enable = true;
		credtis3Button.Enable = true;
		credtis4Button.Enable = true;

        if (offerwallButton != null)
            offerwallButton.Enable = true;

		cancelButton.Enable = true;

		// The grow tween uses real time, so it still plays while the game is paused.
		iTween.ScaleTo(gameObject,
					   iTween.Hash("x", 1,
					               "y", 1,
					               "z", 1,
					               "time", 0.3f,
					               "ignoretimescale", true) );
	}

	public void Deactivate()
	{
		gameObject.SetActiveRecursively(false);
		transform.localScale = Vector3.one;
	}
}
