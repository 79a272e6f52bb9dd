namespace GalsaNia.Quatatia.Modules.Trade
{
	/// <summary>
	/// Something that can be offered or requested in a trade, known by its id.
	/// </summary>
	public interface ITradable
	{
		int Id { get; }
	}
}
