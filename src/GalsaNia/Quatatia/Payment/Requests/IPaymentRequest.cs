using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.User;

namespace GalsaNia.Quatatia.Payment.Requests
{
	/// <summary>
	/// A purchase PaymentManager.ExecuteRequest runs: it sets the level and balance providers and
	/// the bus, then calls Execute.
	/// </summary>
	public interface IPaymentRequest
	{
		IUserLevelProvider UserLevel { get; set; }

		IBalanceProvider Balance { get; set; }

		IMessageBus Bus { get; set; }

		void Execute();
	}
}
