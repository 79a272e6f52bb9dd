using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Booster.Scripts
{
	/// <summary>
	/// The booster window the menu opens. Its layout and contents live in its prefab.
	/// </summary>
	public class BoosterWindow : BaseWindow
	{
	}
}
