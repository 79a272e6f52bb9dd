using GalsaNia.Quatatia.Modules.Tasks.DataTransfer;

namespace GalsaNia.Quatatia.Modules.StoryTasks
{
	/// <summary>
	/// A task of the story the player has open: the player's task (Id, Count, Progress) with its
	/// definition (Action, Target, Reward as in VOMiniTask).
	/// </summary>
	public class VOStoryTask : UserTaskAndProgress
	{
		public string Action { get; set; }

		public float Target { get; set; }

		public string Reward { get; set; }
	}
}
