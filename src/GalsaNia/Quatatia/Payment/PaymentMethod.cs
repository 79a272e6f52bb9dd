namespace GalsaNia.Quatatia.Payment
{
	/// <summary>
	/// How a payment request is bought; a request's amount for one premium (gem) purchase.
	/// </summary>
	public static class PaymentMethod
	{
		public const int GemPurchase = 1;
	}
}
