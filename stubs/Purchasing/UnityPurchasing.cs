// Stand-in for Unity IAP's UnityPurchasing and the store connection it makes: the configured
// products come back with the store's listing (unlisted ones are not for sale); a purchase is
// declined unless the store pays, when ProcessPurchase gets an unsigned receipt; Apple restore
// finds nothing. Answers are given at once. With no network the store does not answer.
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				Engine.Print("Store: not reachable, no answer");
				return;
			}
			bool anyListed = false;
			List<Product> products = new List<Product>();
			foreach (ProductDefinition definition in builder.Products)
			{
				string price;
				bool listed = StandardPurchasingModule.Listing.TryGetValue(definition.id, out price);
				anyListed |= listed;
				products.Add(new Product(definition, new ProductMetadata(listed ? price : string.Empty), listed));
			}
			if (!anyListed)
			{
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
				return;
			}
			Store store = new Store(listener, new ProductCollection(products.ToArray()));
			listener.OnInitialized(store, store);
		}

		private class Store : IStoreController, IExtensionProvider, IAppleExtensions
		{
			private readonly IStoreListener listener;

			public ProductCollection products { get; private set; }

			public Store(IStoreListener listener, ProductCollection products)
			{
				this.listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(Product product)
			{
				if (product == null || !product.availableToPurchase)
				{
					listener.OnPurchaseFailed(product, PurchaseFailureReason.ProductUnavailable);
					return;
				}
				if (!StandardPurchasingModule.Pays)
				{
					Engine.Print("Store: payment for " + product.definition.id + " declined");
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
					return;
				}
				Engine.Print("Store: " + product.definition.id + " paid");
				product.receipt = Receipt(product);
				listener.ProcessPurchase(new PurchaseEventArgs(product));
			}

			// Unity IAP's receipt form; the store holds no key, so the signature is empty.
			private static string Receipt(Product product)
			{
				bool apple = Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer;
				string transactionId = Guid.NewGuid().ToString("N");
				string purchase = JsonSerializer.Serialize(new Dictionary<string, object>
				{
					{ "orderId", transactionId },
					{ "packageName", Application.identifier },
					{ "productId", product.definition.storeSpecificId },
					{ "purchaseTime", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() }
				});
				string payload = JsonSerializer.Serialize(new Dictionary<string, string>
				{
					{ "json", purchase },
					{ "signature", string.Empty }
				});
				return JsonSerializer.Serialize(new Dictionary<string, string>
				{
					{ "Store", apple ? "AppleAppStore" : "GooglePlay" },
					{ "TransactionID", transactionId },
					{ "Payload", payload }
				});
			}

			public T GetExtension<T>() where T : IStoreExtension
			{
				return (T)(object)this;
			}

			// Nothing was bought before, so nothing comes back; the restore itself succeeds.
			public void RestoreTransactions(Action<bool> callback)
			{
				Engine.Print("Store: nothing to restore");
				callback(true);
			}
		}
	}
}
