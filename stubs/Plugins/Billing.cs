// Stand-ins for the billing services (Unity IAP and the Android IAB binding). They answer
// unpaid: every purchase the game starts fails. Only a test's own call to PayFor makes one
// succeed.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public interface IPurchasingModule
	{
	}

	public interface IExtensionProvider
	{
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ProductDefinition
	{
		public string id { get; internal set; }
		public ProductType type { get; internal set; }
	}

	public class Product
	{
		public ProductDefinition definition { get; internal set; }
		public bool availableToPurchase { get; internal set; }
		public override string ToString() { return definition.id; }
	}

	public class ProductCollection
	{
		internal readonly List<Product> all = new List<Product>();

		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; internal set; }
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance(IPurchasingModule first, params IPurchasingModule[] rest) { return new ConfigurationBuilder(); }

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new ProductDefinition { id = id, type = type });
			return this;
		}
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product i, PurchaseFailureReason p);
	}

	public static class UnityPurchasing
	{
		static IStoreListener listener;
		static Controller controller;
		public static readonly List<string> purchasesStarted = new List<string>();

		class Controller : IStoreController, IExtensionProvider
		{
			public ProductCollection products { get; } = new ProductCollection();

			// Unpaid: the store declines on the next frame.
			public void InitiatePurchase(Product product)
			{
				purchasesStarted.Add(product.definition.id);
				IStoreListener l = listener;
				Host.Later(() => l.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined));
			}
		}

		public static void Initialize(IStoreListener storeListener, ConfigurationBuilder builder)
		{
			listener = storeListener;
			controller = new Controller();
			foreach (ProductDefinition d in builder.products)
				controller.products.all.Add(new Product { definition = d, availableToPurchase = true });
			Controller c = controller;
			Host.Later(() => storeListener.OnInitialized(c, c));
		}

		/// <summary>For a test only: the store reports the product paid, as after a real payment.</summary>
		public static PurchaseProcessingResult PayFor(string productId)
		{
			Product p = controller.products.WithID(productId);
			return listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
		}

		internal static void Reset()
		{
			listener = null;
			controller = null;
			purchasesStarted.Clear();
		}
	}
}

public static class IABAndroidManager
{
	public static event Action<bool> billingSupportedEvent;
	public static event Action<string, string> purchaseSucceededEvent;
	public static event Action<string, string> purchaseCancelledEvent;
	public static event Action<string, string> purchaseFailedEvent;
	public static event Action queryInventorySucceededEvent;
	public static event Action restoreTransactionsFinishedEvent;

	internal static void RaiseSupported(bool supported)
	{
		if (billingSupportedEvent != null)
			billingSupportedEvent(supported);
	}

	internal static void RaiseFailed(string productId)
	{
		if (purchaseFailedEvent != null)
			purchaseFailedEvent(productId, "");
	}

	internal static void RaiseInventory()
	{
		if (queryInventorySucceededEvent != null)
			queryInventorySucceededEvent();
	}

	internal static void RaiseRestoreFinished()
	{
		if (restoreTransactionsFinishedEvent != null)
			restoreTransactionsFinishedEvent();
	}

	/// <summary>For a test only: the store reports the product paid, as after a real payment.</summary>
	public static void PayFor(string productId)
	{
		if (purchaseSucceededEvent != null)
			purchaseSucceededEvent(productId, "");
	}
}

/// <summary>Android in-app billing: supported, but every purchase fails (unpaid) and a restore finds nothing owned.</summary>
public static class IABAndroid
{
	public static readonly List<string> purchasesStarted = new List<string>();

	/// <summary>
	/// The public key is not used and billing is always reported supported. The real plug-in uses
	/// the key to verify purchases and can report billing unsupported.
	/// </summary>
	public static void init(string publicKey) { UnityEngine.Host.Later(() => IABAndroidManager.RaiseSupported(true)); }
	/// <summary>
	/// The body is empty, unlike the plug-in, which turns on its logging.
	/// </summary>
	public static void enableLogging(bool shouldEnable) { }
	/// <summary>
	/// The skus are not looked at and the query always succeeds, whereas the plug-in asks Google
	/// Play about each given sku and can fail.
	/// </summary>
	public static void queryInventory(string[] skus) { UnityEngine.Host.Later(IABAndroidManager.RaiseInventory); }
	public static void restoreTransactions() { UnityEngine.Host.Later(IABAndroidManager.RaiseRestoreFinished); }

	public static void purchaseProduct(string productId)
	{
		purchasesStarted.Add(productId);
		UnityEngine.Host.Later(() => IABAndroidManager.RaiseFailed(productId));
	}
}
