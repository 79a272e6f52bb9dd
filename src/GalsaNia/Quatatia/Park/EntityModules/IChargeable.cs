namespace GalsaNia.Quatatia.Park.EntityModules
{
	/// <summary>
	/// A park object whose use is limited by charges that can be bought again (drinking trough,
	/// feeding place, toy).
	/// </summary>
	public interface IChargeable
	{
		int Id { get; }
	}
}
