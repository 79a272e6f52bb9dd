using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Breeding.Scripts
{
	/// <summary>
	/// The breeding window that an animal's context menu opens for its enclosure (the action's
	/// Enclosure). Its layout lives in its prefab.
	/// </summary>
	public class BreedingWindow : BaseWindow<BreedingWindowAction>
	{
	}
}
