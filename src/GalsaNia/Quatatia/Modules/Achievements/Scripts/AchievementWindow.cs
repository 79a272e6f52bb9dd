using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Achievements.Scripts
{
	/// <summary>
	/// The achievements window the menu and the voting highscore open. Its layout and contents live in its prefab.
	/// </summary>
	public class AchievementWindow : BaseWindow
	{
	}
}
