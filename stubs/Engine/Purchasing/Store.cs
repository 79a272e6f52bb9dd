// Stand-in for Unity IAP's store side (UnityPurchasing, ConfigurationBuilder, ProductType, IStoreListener,
// IStoreController, ProductCollection, PurchaseEventArgs, PurchaseFailureReason, PurchaseProcessingResult),
// with only the members PaymentController uses. It is the billing stand-in: there is no store behind it,
// products carry no price (0, no currency code), and every purchase ends unpaid (OnPurchaseFailed with
// PaymentDeclined). Only a test's own call to BillingStandIn.ApproveNextPurchaseForTest may make the next
// purchase succeed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		UserCancelledPayment,
		PaymentDeclined,
		Unknown
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public class PurchaseEventArgs
	{
		public PurchaseEventArgs(Product purchasedProduct)
		{
			this.purchasedProduct = purchasedProduct;
		}

		public Product purchasedProduct { get; }
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);

		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);

		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }

		void InitiatePurchase(string productId);
	}

	public class ProductCollection
	{
		public ProductCollection(Product[] all)
		{
			this.all = all;
		}

		public Product[] all { get; }

		public Product WithID(string id)
		{
			return all.FirstOrDefault(p => p.definition.id == id);
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> Products = new List<ProductDefinition>();

		public static ConfigurationBuilder Instance()
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			Products.Add(new ProductDefinition(id));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		/// <summary>Lists the builder's products (without a price) and reports the store as ready.</summary>
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var products = builder.Products.Select(d => new Product(d, new ProductMetadata(0m, string.Empty))).ToArray();
			listener.OnInitialized(new BillingStandIn(listener, new ProductCollection(products)));
		}
	}

	/// <summary>The store controller of the stand-in: purchases are declined unless a test approved one.</summary>
	public class BillingStandIn : IStoreController
	{
		static string _approvedReceipt;

		readonly IStoreListener _listener;

		internal BillingStandIn(IStoreListener listener, ProductCollection products)
		{
			_listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; }

		/// <summary>For tests only: the next purchase succeeds with this receipt.</summary>
		public static void ApproveNextPurchaseForTest(string receipt)
		{
			_approvedReceipt = receipt;
		}

		public void InitiatePurchase(string productId)
		{
			var product = products.WithID(productId);
			if (product == null)
			{
				_listener.OnPurchaseFailed(new Product(new ProductDefinition(productId), new ProductMetadata(0m, string.Empty)), PurchaseFailureReason.ProductUnavailable);
				return;
			}
			var receipt = _approvedReceipt;
			_approvedReceipt = null;
			if (receipt == null)
			{
				_listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}
			_listener.ProcessPurchase(new PurchaseEventArgs(new Product(product.definition, product.metadata, receipt)));
		}
	}
}
