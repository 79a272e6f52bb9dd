namespace GalsaNia.Quatatia.Payment
{
	/// <summary>
	/// The player's amount per currency.
	/// </summary>
	public interface IBalance
	{
		int GetBalance(Currency currency);

		bool IsSufficient(Currency currency, int amount);

		bool IsSufficient(IPrice price);

		/// <summary>
		/// Like IsSufficient, but a shortfall also shows the popup that leads to the bank.
		/// </summary>
		bool IsSufficientCheckWithPopup(Currency currency, int amount);

		bool IsSufficientCheckWithPopup(IPrice price);

		void UpdateBalance(Currency currency, int newAmount);
	}
}
