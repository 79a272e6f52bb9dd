using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Tasks;

namespace GalsaNia.Quatatia.Modules.StoryTasks
{
	/// <summary>
	/// The story tasks the player has open and their running progress.
	/// </summary>
	public interface IStoryTaskManager
	{
		IEnumerable<VOStoryTask> Tasks { get; }

		/// <summary>
		/// The running task of the story task; null when no handler knows its type.
		/// </summary>
		ITask GetTask(int storyTaskId);
	}
}
