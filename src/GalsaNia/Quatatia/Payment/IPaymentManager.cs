using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Payment
{
	/// <summary>
	/// Runs purchases and knows the server's buy options (prices by identifier).
	/// </summary>
	public interface IPaymentManager
	{
		PaymentService PaymentService { get; }

		/// <summary>
		/// Checks the request's price against the balance, then buys.
		/// </summary>
		void ExecuteRequest(IPaymentRequest request);

		IPrice GetBuyOption(string identifier);

		bool HasBuyOption(string identifier);

		void RefreshBalance();
	}
}
