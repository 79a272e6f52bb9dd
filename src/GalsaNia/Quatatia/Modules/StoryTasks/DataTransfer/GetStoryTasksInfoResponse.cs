using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.StoryTasks.DataTransfer
{
	/// <summary>
	/// The story tasks the player has open (StoryTasks."getStoryTasksInfo").
	/// </summary>
	public class GetStoryTasksInfoResponse
	{
		public List<VOStoryTask> Tasks { get; set; }
	}
}
