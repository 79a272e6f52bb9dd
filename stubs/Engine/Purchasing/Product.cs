// Stand-in for Unity IAP's UnityEngine.Purchasing.Product, ProductDefinition and ProductMetadata (the
// members src/ reads). The billing stand-in that creates them comes with the payment controller.
namespace UnityEngine.Purchasing
{
	public class Product
	{
		public Product(ProductDefinition definition, ProductMetadata metadata, string receipt = null)
		{
			this.definition = definition;
			this.metadata = metadata;
			this.receipt = receipt;
		}

		public ProductDefinition definition { get; }
		public ProductMetadata metadata { get; }
		/// <summary>The store receipt; null until bought.</summary>
		public string receipt { get; }
	}

	public class ProductDefinition
	{
		public ProductDefinition(string id)
		{
			this.id = id;
		}

		public string id { get; }
	}

	public class ProductMetadata
	{
		public ProductMetadata(decimal localizedPrice, string isoCurrencyCode)
		{
			this.localizedPrice = localizedPrice;
			this.isoCurrencyCode = isoCurrencyCode;
		}

		public decimal localizedPrice { get; }
		public string isoCurrencyCode { get; }
	}
}
