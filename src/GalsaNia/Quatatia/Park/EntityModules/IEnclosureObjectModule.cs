namespace GalsaNia.Quatatia.Park.EntityModules
{
	/// <summary>
	/// Marks a module of an entity that is placed inside an enclosure.
	/// </summary>
	public interface IEnclosureObjectModule
	{
	}
}
