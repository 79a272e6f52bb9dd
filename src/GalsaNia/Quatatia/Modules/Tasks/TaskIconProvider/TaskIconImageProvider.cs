// Task handlers outside this namespace write TaskIconProvider.TaskIconImageProvider.
global using TaskIconProvider = GalsaNia.Quatatia.Modules.Tasks.TaskIconProvider;

namespace GalsaNia.Quatatia.Modules.Tasks.TaskIconProvider
{
	/// <summary>
	/// A task icon named by its sprite.
	/// </summary>
	public class TaskIconImageProvider : ITaskImageProvider
	{
		public TaskIconImageProvider(string iconName)
		{
			ImageName = iconName;
		}

		public string ImageName { get; private set; }
	}
}
