namespace GalsaNia.Quatatia.Payment
{
	/// <summary>
	/// An amount in one currency, with the server's price id, the minimum level to pay it, the sell
	/// price and the buy-option identifier.
	/// </summary>
	public interface IPrice
	{
		#region Properties

		int Id { get; set; }

		int Price { get; set; }

		int SellPrice { get; set; }

		int MinLevel { get; set; }

		Currency Currency { get; set; }

		string Identifier { get; set; }

		/// <summary>
		/// False when the price carries no server price id.
		/// </summary>
		bool IsIdProvided { get; }

		#endregion

		#region Methods

		string GetCurrencyLocaKey();

		IPrice Clone();

		/// <summary>
		/// Changes the amount in place and returns the same price.
		/// </summary>
		IPrice SetPrice(int price);

		#endregion
	}
}
