using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.StoryTasks.Scripts
{
	/// <summary>
	/// The advisor's window of story tasks that the menu opens. Its layout and contents live in its prefab.
	/// </summary>
	public class AdvisorWindow : BaseWindow
	{
	}
}
