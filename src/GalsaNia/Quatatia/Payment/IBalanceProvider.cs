namespace GalsaNia.Quatatia.Payment
{
	/// <summary>
	/// Keeps the player's current balance; setting it announces the new balance.
	/// </summary>
	public interface IBalanceProvider
	{
		IBalance Balance { get; set; }

		/// <summary>
		/// Fetches the balance from the server.
		/// </summary>
		void RefreshBalance();

		/// <summary>
		/// Adds the change to the local balance without asking the server.
		/// </summary>
		void UpdateBalance(IBalanceChange change);
	}
}
