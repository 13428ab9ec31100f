// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: nothing is bought. The store
// initialises on a later frame and answers every purchase unpaid (OnPurchaseFailed, payment declined).
// Only a test's own call to StandInStore.PayNextPurchase makes the next purchase pay.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable, Subscription }
	public enum PurchaseProcessingResult { Complete, Pending }
	public enum PurchaseFailureReason { PurchasingUnavailable, ExistingPurchasePending, ProductUnavailable, SignatureInvalid, UserCancelled, PaymentDeclined, DuplicateTransaction, Unknown }
	public enum InitializationFailureReason { PurchasingUnavailable, NoProductsAvailable, AppNotKnown }

	public class ProductDefinition { public string id { get; internal set; } }
	public class Product { public ProductDefinition definition { get; internal set; } }
	public class PurchaseEventArgs { public Product purchasedProduct { get; internal set; } }

	public interface IExtensionProvider { }
	public interface IStoreController { void InitiatePurchase(string productId); }

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class IDs : IEnumerable
	{
		readonly List<(string id, string store)> ids = new List<(string, string)>();
		public void Add(string id, params string[] stores) => ids.AddRange(stores.Select(s => (id, s)));
		public IEnumerator GetEnumerator() => ids.GetEnumerator();
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() => new StandardPurchasingModule();
	}

	public class ConfigurationBuilder
	{
		internal readonly List<string> products = new List<string>();
		public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new ConfigurationBuilder();
		public ConfigurationBuilder AddProduct(string id, ProductType type, IDs storeIDs)
		{
			// Keeps only the id, dropping the product type and store IDs, unlike Unity IAP, whose
			// product definitions keep them.
			products.Add(id);
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) =>
			Engine.Later(() => listener.OnInitialized(new StandInStore(listener, builder.products), new StandInStore(listener, builder.products)));
	}

	public class StandInStore : IStoreController, IExtensionProvider
	{
		static bool payNext;
		readonly IStoreListener listener;
		readonly List<string> products;
		internal StandInStore(IStoreListener listener, List<string> products) { this.listener = listener; this.products = products; }

		// For tests only: the next purchase is paid.
		public static void PayNextPurchase() => payNext = true;

		public void InitiatePurchase(string productId)
		{
			var product = new Product { definition = new ProductDefinition { id = productId } };
			// An id never added is declined as PaymentDeclined like any unpaid purchase, where
			// Unity IAP reports ProductUnavailable.
			bool paid = payNext && products.Contains(productId);
			payNext = false;
			Engine.Later(() =>
			{
				if (paid)
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				else
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
			});
		}
	}
}
