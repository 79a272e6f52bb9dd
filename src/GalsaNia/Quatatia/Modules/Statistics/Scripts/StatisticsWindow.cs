using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Statistics.Scripts
{
	/// <summary>
	/// The statistics window the menu and the voting highscore open. Its layout and contents live in its prefab.
	/// </summary>
	public class StatisticsWindow : BaseWindow
	{
	}
}
