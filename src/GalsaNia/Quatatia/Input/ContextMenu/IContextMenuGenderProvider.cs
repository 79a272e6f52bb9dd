using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Input.ContextMenu
{
	/// <summary>
	/// Gives the context menu the gender icon and tooltip of an entity.
	/// </summary>
	public interface IContextMenuGenderProvider
	{
		AnimalGender GetGender();

		bool IsBaby();
	}
}
