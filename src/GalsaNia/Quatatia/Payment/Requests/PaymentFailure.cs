namespace GalsaNia.Quatatia.Payment.Requests
{
	/// <summary>
	/// Why a purchase failed; the server sends the name in "error_reason".
	/// </summary>
	public enum PaymentFailure
	{
		Connection,
		Balance,
		BalancePremium,
		Level,
		NoPriceSelected,
		Invalid,
		InsufficientCoins,
		InsufficientGems
	}
}
