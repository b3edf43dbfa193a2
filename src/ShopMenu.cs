/*
 * Keeps the shop screen's coin and credit labels in step with the Blackboard counts and drives the
 * store purchase and restore flow. OnEnable attaches handlers to the credits popup, garage
 * manager, buttons and Blackboard store events, and OnDisable removes exactly the same set, so the
 * two lists must stay matched. A purchase runs from the store button opening the credits popup, to
 * a loading popup shown when the purchase starts, to one of the Blackboard result handlers. Each
 * result handler closes the loading popup, shows nombreCoche again and reports the outcome.
 * RefreshAll lets other code push new totals to every shop and UserResources object at once.
 */
using UnityEngine;
using System;

public class ShopMenu : MonoBehaviour {
	public exSpriteFont coinsLabel;
	public exSpriteFont creditsLabel;
	public SpriteButton buyButton;
	public PopUpCredits creditsStorePopup;
	public PopUpLoading loadingPopup;
    public PopUpInformation informationPopup;
    public GarageManager garageManager;
    public GameObject nombreCoche;

    public MainMenu mainMenu;

    public SpriteButton offerwallButton;

    /// <summary>
    /// Raised after a successful store purchase or a product change, once the labels hold the new
    /// totals.
    /// </summary>
    public event Action onMoneyUpdated;


    /// <summary>
    /// Finds every ShopMenu and UserResources object through FindObjectsOfType and calls
    /// RefreshMoney on each, so one call updates all money displays.
    /// </summary>
    public static void RefreshAll()
    {
        ShopMenu[] shops = FindObjectsOfType(typeof(ShopMenu)) as ShopMenu[];
        foreach (ShopMenu shop in shops)
        {
            if (shop != null)
            {
                shop.RefreshMoney();
            }
        }

        // Update map resources
        UserResources[] userResources = FindObjectsOfType(typeof(UserResources)) as UserResources[];
        foreach (UserResources userResource in userResources)
        {
            if (userResource != null)
            {
                userResource.RefreshMoney();
            }
        }
    }

    public void RefreshMoney()
    {
        // Each label is compared with the current count before it is overwritten, so the shake
        // plays only when the value changed: label text "120" with 150 coins becomes "150" and
        // shakes, while a second call with 150 coins does not shake.
        bool shakeCredits = coinsLabel.text != Blackboard.Instance.GetCoinsCount().ToString();
        coinsLabel.text = Blackboard.Instance.GetCoinsCount().ToString();
        coinsLabel.UpdateMesh(coinsLabel.meshFilter.mesh);

        if (shakeCredits)
        {
            iTween.ShakeScale(coinsLabel.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "time", 0.7f, "ignoretimescale", true));
        }

        shakeCredits = creditsLabel.text != Blackboard.Instance.GetCreditsCount().ToString();
        creditsLabel.text = Blackboard.Instance.GetCreditsCount().ToString();
        creditsLabel.UpdateMesh(creditsLabel.meshFilter.mesh);

        if (shakeCredits)
        {
            iTween.ShakeScale(creditsLabel.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "time", 0.7f, "ignoretimescale", true));
        }
    }

	private void Start()
	{
        // OnEnable has already written the current totals, so on first enable this call finds them
        // equal and does not shake.
        RefreshMoney();

        
	}

	private void OnEnable()
	{
        if (Blackboard.Instance.ReconectToStore())
        {

            Blackboard.Instance.Store.RequestProductData(Blackboard.storeProductIds);
        }

		if (creditsStorePopup != null)
		{
			creditsStorePopup.onPurchase += OnProductPurchased;
			creditsStorePopup.onChange += OnProductChanged;
		}

        if (garageManager != null)
        {
            // Garage upgrades change the money totals too, so they share the product-change
            // handler.
            garageManager.onUpgradeBought += OnProductChanged;
        }

		if (buyButton != null)
		{
			buyButton.onTouch += OnStoreButtonTouch;
		}

		if (Blackboard.Instance != null)
		{
			Blackboard.Instance.onProductPurchased += OnStorePurchaseSuccess;
			Blackboard.Instance.onProductPurchasedFailed += OnStorePurchaseFailed;
			Blackboard.Instance.onProductPurchasedCancelled += OnStorePurchaseCancelled;
			Blackboard.Instance.onRestoreTransactions += OnStoreRestoreTransactionsSuccess;
			Blackboard.Instance.onRestoreTransactionsFailed += OnStoreRestoreTransactionsFailed;
		}

        if (offerwallButton != null)
        {
            offerwallButton.onTouch += OpenOfferwallButtonTouch;
        }

        int coins = Blackboard.Instance.GetCoinsCount();
        int credits = Blackboard.Instance.GetCreditsCount();

        // The labels are written directly here rather than through RefreshMoney, so showing the
        // screen never shakes them.
        if (coinsLabel != null)
        {
            coinsLabel.text = coins.ToString();
            coinsLabel.ForceUpdateMesh(coinsLabel.meshFilter.mesh);
        }

        if (creditsLabel != null)
        {
            creditsLabel.text = credits.ToString();
            creditsLabel.ForceUpdateMesh(creditsLabel.meshFilter.mesh);
        }
    }

	private void OnDisable()
	{
		if (creditsStorePopup != null)
		{
			creditsStorePopup.onPurchase -= OnProductPurchased;
			creditsStorePopup.onChange -= OnProductChanged;
		}

        if (garageManager != null)
        {
            garageManager.onUpgradeBought -= OnProductChanged;
        }

		if (buyButton != null)
		{
			buyButton.onTouch -= OnStoreButtonTouch;
		}
		if (Blackboard.Instance != null)
		{
			Blackboard.Instance.onProductPurchased -= OnStorePurchaseSuccess;
			Blackboard.Instance.onProductPurchasedFailed -= OnStorePurchaseFailed;
			Blackboard.Instance.onProductPurchasedCancelled -= OnStorePurchaseCancelled;
			Blackboard.Instance.onRestoreTransactions -= OnStoreRestoreTransactionsSuccess;
			Blackboard.Instance.onRestoreTransactionsFailed -= OnStoreRestoreTransactionsFailed;
		}

        if (offerwallButton != null)
        {
            offerwallButton.onTouch -= OpenOfferwallButtonTouch;
        }
	}

	/// <summary>
	/// Called by the credits popup when a purchase starts; the loading popup stays up until a
	/// Blackboard purchase result handler deactivates it.
	/// </summary>
	private void OnProductPurchased()
	{		
		loadingPopup.Activate("PURCHASE_LOADING_TITLE", "PURCHASE_LOADING_MESSAGE", null);
	}

	/// <summary>
	/// Clears the loading state and shows nombreCoche again, which OnStoreButtonTouch hid. It then
	/// rebuilds both label meshes from the new totals before raising onMoneyUpdated, so listeners
	/// see the updated labels.
	/// </summary>
	private void OnStorePurchaseSuccess()
	{
		if (loadingPopup != null)
		{
			loadingPopup.Deactivate();
            nombreCoche.SetActive(true);
		}

		int coins = Blackboard.Instance.GetCoinsCount();
		int credits = Blackboard.Instance.GetCreditsCount();

		coinsLabel.text = coins.ToString();
		coinsLabel.ForceUpdateMesh(coinsLabel.meshFilter.mesh);

		creditsLabel.text = credits.ToString();
		creditsLabel.ForceUpdateMesh(creditsLabel.meshFilter.mesh);

		if (onMoneyUpdated != null)
		{
			onMoneyUpdated();
		}

        if (informationPopup != null)
        {
            informationPopup.Activate("PURCHASE_SUCCESS_TITLE", "PURCHASE_SUCCESS_MESSAGE", false, null);
        }

	}

	private void OnStorePurchaseFailed()
	{
		loadingPopup.Deactivate();
        nombreCoche.SetActive(true);
        informationPopup.Activate("PURCHASE_FAIL_TITLE", "PURCHASE_FAIL_MESSAGE", false, null);
	}
	
	/// <summary>
	/// A cancelled purchase shows the same fail title and message as a failed one.
	/// </summary>
	private void OnStorePurchaseCancelled()
	{
		loadingPopup.Deactivate();
        nombreCoche.SetActive(true);
        informationPopup.Activate("PURCHASE_FAIL_TITLE", "PURCHASE_FAIL_MESSAGE", false, null);
	}


	/// <summary>
	/// Only the label text is set here; unlike RefreshMoney, no shake is triggered.
	/// </summary>
	private void OnProductChanged()
	{
		coinsLabel.text = Blackboard.Instance.GetCoinsCount().ToString();
		creditsLabel.text = Blackboard.Instance.GetCreditsCount().ToString();

		if (onMoneyUpdated != null)
		{
			onMoneyUpdated();
		}
	}

	/// <summary>
	/// Shows the loading popup and asks the store to restore past transactions; the outcome arrives
	/// through onRestoreTransactions or onRestoreTransactionsFailed, which the two handlers below
	/// take.
	/// </summary>
	private void OnProductRestoring()
	{
		loadingPopup.Activate("RESTOREINAPP", "RESTOREINAPPLOADINGMESSAGE", null);
		
		Blackboard.Instance.Store.RestoreCompletedTransactions();
	}
	
	private void OnStoreRestoreTransactionsSuccess()
	{
		loadingPopup.Deactivate();

        nombreCoche.SetActive(true);
        informationPopup.Activate("RESTOREINAPP", "RESTORESUCCESSMESSAGE", false, null);
	}
	
	private void OnStoreRestoreTransactionsFailed()
	{
		loadingPopup.Deactivate();

        nombreCoche.SetActive(true);
        informationPopup.Activate("RESTOREINAPP", "RESTOREFAILEDMESSAGE", false, null);
	}

	/// <summary>
	/// Hides the mission panel when the main menu is active, and hides nombreCoche and the main
	/// menu buttons while the credits popup is open. It also records "botonStore" in
	/// MainMenu.dondeEstoy.
	/// </summary>
	private void OnStoreButtonTouch(DeviceInput _touchInfo, GameObject button)
	{
        if (mainMenu != null && mainMenu.gameObject != null && mainMenu.gameObject.active)
            mainMenu.HideMission();
        nombreCoche.SetActive(false);
		creditsStorePopup.Activate();

        mainMenu.botonesMenu.SetActive(false);
        MainMenu.dondeEstoy = "botonStore";

	}

    private void OpenOfferwallButtonTouch(DeviceInput _touchInfo, GameObject button)
    {
        BurstlyBinding.ShowOfferwall(true);
        Debug.Log("abro la tienda");
    }

    private void Update()
    {
        // The XOR is true only when the button's active state differs from the cached offerwall
        // flag, so activation changes only on a mismatch. An active button with no cached
        // offerwall is switched off, and it is switched back on once one is cached.
        if (offerwallButton != null && (offerwallButton.gameObject.activeSelf ^ BurstlyBinding.GetOfferwallCached()))
            Utils.SetActiveRecursively(offerwallButton, BurstlyBinding.GetOfferwallCached());
    }

}
