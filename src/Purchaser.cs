/*
 * Sells four consumable credit packs through Unity IAP and keeps a running spend total in
 * PlayerPrefs under "dineroGastado". Start registers the product ids and initializes purchasing;
 * OnInitialized stores the controller that buyProduct needs, and ProcessPurchase grants the
 * matching credits, adds the pack's price to the total, saves, and reclassifies the player for
 * analytics via actualizaDinero. The credit popup's four buttons are re-enabled after a failed
 * init, a failed purchase and each known pack.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
public class Purchaser : MonoBehaviour, IStoreListener {

	float dineroGastado;
	private IStoreController controller;
	public exSpriteFont creditsLabel;
	public PopUpCredits creditsStorePopup;
	/// <summary>
	/// Order matters: ProcessPurchase pairs Products[0] to Products[3] with 100, 500, 1000 and 2500
	/// credits.
	/// </summary>
	private string[] Products = new string[]{ "com.elmenex.riprally.zombierace.gems100", "com.elmenex.riprally.zombierace.gems500", "com.elmenex.riprally.zombierace.gems1000", "com.elmenex.riprally.zombierace.gems2500"};
	

	void Start () {
		StatsMenu.noActivoShop = false;
		dineroGastado = PlayerPrefs.GetFloat("dineroGastado");

		StandardPurchasingModule module = StandardPurchasingModule.Instance();
		ConfigurationBuilder builder = ConfigurationBuilder.Instance(module);
		foreach (string key in Products){
			builder.AddProduct(key, ProductType.Consumable);
		}
		UnityPurchasing.Initialize(this, builder);
	
	}
	
	void Update () {
		// Whenever StatsMenu.noActivoShop is true, which buyProduct sets and Start clears, the
		// credits popup is activated again every frame.
		if (StatsMenu.noActivoShop == true){
			this.creditsStorePopup.Activate();
		}
	}

	public void BuyProduct(string productId){
		buyProduct(productId);
	}

	void buyProduct(string productId) {
		StatsMenu.noActivoShop = true;
		
		Debug.Log("El nombre del producto es:"+productId);
		// Before OnInitialized runs the controller is null, so a purchase request only logs and
		// does nothing else.
		Product product = controller != null ? controller.products.WithID(productId) : null;

		if (product != null && product.availableToPurchase) {
			Debug.Log("Entra en buyProduct");
			controller.InitiatePurchase(product);
		}else{
			Debug.Log("No entra en buyProduct");
		}
	}
	
	public void OnInitialized (IStoreController controller, IExtensionProvider extensions){
		this.controller = controller;
		Debug.Log("Inicializando");
	}
	
	public void OnInitializeFailed (InitializationFailureReason error){
		Debug.Log("No se ha podido iniciar la tienda");
		creditsStorePopup.credtis1Button.Enable = true;
		creditsStorePopup.credtis2Button.Enable = true;
		creditsStorePopup.credtis3Button.Enable = true;
		creditsStorePopup.credtis4Button.Enable = true;
		
	}
	
	public void OnPurchaseFailed (Product i, PurchaseFailureReason p){
		Debug.Log("No se ha podido comprar el producto: "+i);
		creditsStorePopup.credtis1Button.Enable = true;
		creditsStorePopup.credtis2Button.Enable = true;
		creditsStorePopup.credtis3Button.Enable = true;
		creditsStorePopup.credtis4Button.Enable = true;
	}
	
	public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e) {
		
		// Ids are compared ordinally; an id that matches none still falls through to saving,
		// refreshing and returning Complete without granting credits.
		if (String.Equals(e.purchasedProduct.definition.id, Products[0], StringComparison.Ordinal)) {
			dineroGastado = dineroGastado + 0.99f;
			Blackboard.Instance.IncreaseCreditsCount(100);
			creditsStorePopup.credtis1Button.Enable = true;
			creditsStorePopup.credtis2Button.Enable = true;
			creditsStorePopup.credtis3Button.Enable = true;
			creditsStorePopup.credtis4Button.Enable = true;

		} else if (String.Equals(e.purchasedProduct.definition.id, Products[1], StringComparison.Ordinal)) {
			dineroGastado = dineroGastado + 2.99f;
			Blackboard.Instance.IncreaseCreditsCount(500);
			creditsStorePopup.credtis1Button.Enable = true;
			creditsStorePopup.credtis2Button.Enable = true;
			creditsStorePopup.credtis3Button.Enable = true;
			creditsStorePopup.credtis4Button.Enable = true;

		} else if(String.Equals(e.purchasedProduct.definition.id, Products[2], StringComparison.Ordinal)) {
			dineroGastado = dineroGastado + 4.99f;
			Blackboard.Instance.IncreaseCreditsCount(1000);
			creditsStorePopup.credtis1Button.Enable = true;
			creditsStorePopup.credtis2Button.Enable = true;
			creditsStorePopup.credtis3Button.Enable = true;
			creditsStorePopup.credtis4Button.Enable = true;

		}else if(String.Equals(e.purchasedProduct.definition.id, Products[3], StringComparison.Ordinal)) {
			dineroGastado = dineroGastado + 9.99f;
			Blackboard.Instance.IncreaseCreditsCount(2500);
			creditsStorePopup.credtis1Button.Enable = true;
			creditsStorePopup.credtis2Button.Enable = true;
			creditsStorePopup.credtis3Button.Enable = true;
			creditsStorePopup.credtis4Button.Enable = true;

		}

		actualizaDinero(dineroGastado);
		Blackboard.Instance.SaveGame();

		ShopMenu.RefreshAll ();
		// After any processed purchase, a Hud in the scene, if one exists, is told to show its
		// revive menu.
		Hud h = FindObjectOfType(typeof(Hud)) as Hud;


		if(h != null) {
			h.ShowReviveMenu();		
		}
			

		return PurchaseProcessingResult.Complete;
	}

	void actualizaDinero(float dineroGastado)
	{
				
		// Buckets the total: exactly 0 is no_purchases, up to 5 minnow, above 5 and below 50
		// dolphin, 50 or more whale; for example a stored 4.99 plus a 0.99 pack gives 5.98,
		// reported as dolphin. A negative total matches no bucket but is still stored.
		if (dineroGastado == 0){
			Debug.Log("Este usuario nunca ha gastado");
			AnalyticsManager.LlamoCustomDimension2("no_purchases");
		}
		if (dineroGastado > 0 && dineroGastado <= 5){
			Debug.Log("Este usuario ha gastado 5 euros o menos");
			AnalyticsManager.LlamoCustomDimension2("minnow");
		}
		if (dineroGastado > 5 && dineroGastado < 50){
			Debug.Log("Este usuario ha gastado mas de 5 euros y menos de 50");
			AnalyticsManager.LlamoCustomDimension2("dolphin");
		}
		if (dineroGastado >= 50){
			Debug.Log("Este usuario ha gastado mas de 50 euros");
			AnalyticsManager.LlamoCustomDimension2("whale");


		}

		PlayerPrefs.SetFloat("dineroGastado", dineroGastado);
	}

}
