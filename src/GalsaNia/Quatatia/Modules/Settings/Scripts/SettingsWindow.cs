using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Settings.Scripts
{
	/// <summary>
	/// The settings window the menu opens; the user manager closes it when the account changes. Its layout lives in its prefab.
	/// </summary>
	public class SettingsWindow : BaseWindow
	{
	}
}
