namespace GalsaNia.Quatatia.Modules.Tasks
{
	/// <summary>
	/// A task given to the player: Id of the player's task, TaskId of the catalog task, Count the
	/// counter's value when it was given.
	/// </summary>
	public class VOUserMiniTask
	{
		public int Id { get; set; }

		public int TaskId { get; set; }

		public float Count { get; set; }
	}
}
