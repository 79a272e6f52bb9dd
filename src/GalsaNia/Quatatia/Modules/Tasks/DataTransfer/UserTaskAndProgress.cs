namespace GalsaNia.Quatatia.Modules.Tasks.DataTransfer
{
	/// <summary>
	/// A task of the player with the progress made (Tasks."getUserTasksAndProgress").
	/// </summary>
	public class UserTaskAndProgress : VOUserMiniTask
	{
		public float Progress { get; set; }
	}
}
