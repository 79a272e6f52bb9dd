namespace GalsaNia.Quatatia.Payment
{
	/// <summary>
	/// The currencies a price or a balance is kept in; the server sends the names ("default",
	/// "premium"), read case-insensitively.
	/// </summary>
	public enum Currency
	{
		Default,
		Premium,
		Money
	}
}
