/*
 * Wraps the Android billing plugin: Start initializes IABAndroid, OnEnable and OnDisable pair its
 * manager's events with private handlers, and those handlers log and re-raise the results as this
 * class's own events. billingSupported records whether purchases are possible, and PurchaseProduct
 * only starts a purchase when that flag is set; the reply to RequestProductData only sets
 * productsReceived.
 */
using UnityEngine;

public class Store : MonoBehaviour {
	
	private string publisherKey = "YOUR_PUBLISHER_KEY"; //google
	/// <summary>
	/// Set when an inventory query succeeds and never cleared by this class.
	/// </summary>
	public bool productsReceived = false;
	private bool canPerformInAppPurchases = false;
	
	public event System.Action<string> onProductPurchased;
	public event System.Action onProductPurchasedFailed;
	public event System.Action onProductPurchasedCancelled;
	public event System.Action onRestoreTransactions;
	public event System.Action onRestoreTransactionsFailed;

	
	
	void Start()
	{
		IABAndroid.init (publisherKey);
		IABAndroid.enableLogging (true);

	}
	
	void OnEnable()
	{
		IABAndroidManager.purchaseSucceededEvent += purchaseSuccessful;
		IABAndroidManager.purchaseCancelledEvent += purchaseCancelled;
		IABAndroidManager.purchaseFailedEvent += purchaseFailed;
		IABAndroidManager.billingSupportedEvent += billingSupported;
		IABAndroidManager.queryInventorySucceededEvent += inventoryReceived;
		IABAndroidManager.restoreTransactionsFinishedEvent += restoreFinished;
	}

	void OnDisable()
	{
		IABAndroidManager.purchaseSucceededEvent -= purchaseSuccessful;
		IABAndroidManager.purchaseCancelledEvent -= purchaseCancelled;
		IABAndroidManager.purchaseFailedEvent -= purchaseFailed;
		IABAndroidManager.billingSupportedEvent -= billingSupported;
		IABAndroidManager.queryInventorySucceededEvent -= inventoryReceived;
		IABAndroidManager.restoreTransactionsFinishedEvent -= restoreFinished;
	}

	private void inventoryReceived()
	{
		productsReceived = true;
	}

	/// <summary>
	/// Products still owned come back through purchaseSucceededEvent before the restore finishes.
	/// </summary>
	private void restoreFinished()
	{
		if (onRestoreTransactions != null)
			onRestoreTransactions();
	}
	
	private void billingSupported(bool billingSupported)
	{
		Debug.Log("ANDROID billingSupported: " +billingSupported);
		this.canPerformInAppPurchases = billingSupported;
	}
	
	private void purchaseFailed(string productId, string developerPayload)
	{
		Debug.Log("ANDROID purchase failed with error: " + productId);
		if (onProductPurchasedFailed != null)
			onProductPurchasedFailed();
	}
	
	private void purchaseCancelled(string productId, string developerPayload)
	{
		Debug.Log("ANDROID purchase cancelled with error: " + productId);
		if (onProductPurchasedCancelled != null)
			onProductPurchasedCancelled();
	}
	
	private void purchaseSuccessful(string productId, string developerPayload)
	{
		Debug.Log("ANDROID purchased product: " + productId);
		if (onProductPurchased != null)
			onProductPurchased(productId);
	}
	
	public void RestoreCompletedTransactions()
	{
		IABAndroid.restoreTransactions();
	}
	
	
	public void RequestProductData (string[] storeProductIds)
	{
		IABAndroid.queryInventory(storeProductIds);
	}
	
	public void PurchaseProduct (string _id) {
		
		Debug.Log("PURCHASE "+_id);

		// Takes everything from index 33 on as the pack size; float.Parse throws if that tail
		// isn't numeric, and an id of 33 characters or fewer gives no usable tail.
		string quantitat = _id.Substring(33);
		float q = float.Parse(quantitat);
		int quantitatint=0;
		Debug.Log("compramos gemas : "+q);

		// The analytics resource and business events are sent before the billing check, so they go
		// out even when canPerformInAppPurchases is false.
		AnalyticsManager.LlamoResource(GameAnalyticsSDK.GAResourceFlowType.Source, "hardcoin",q, "IAP",_id);

		// Only the tails 100, 500, 1000 and 2500 map to a business amount (99, 299, 499, 999); any
		// other tail sends 0.
		if(quantitat.CompareTo("100")==0){
			quantitatint = 99;
		}
		if(quantitat.CompareTo("500")==0){
			quantitatint =299;
		}
		if(quantitat.CompareTo("1000")==0){
			quantitatint =499;
		}
		if(quantitat.CompareTo("2500")==0){
			quantitatint =999;
		}


		AnalyticsManager.LlamoBussines ("EUR", quantitatint, "pack", _id, "Store", string.Empty, string.Empty);


		// If billing support was never reported, or was reported false, the request stops here
		// without raising any event.
		if (canPerformInAppPurchases){
			Debug.Log("TRYING TO PURCHASE " + _id);
			IABAndroid.purchaseProduct(_id);
		}
		
	}
	
}
