namespace GalsaNia.Quatatia.Payment
{
	/// <summary>
	/// A signed change per currency, as the server reports it after an action.
	/// </summary>
	public interface IBalanceChange
	{
		int GetBalanceChange(Currency currency);
	}
}
