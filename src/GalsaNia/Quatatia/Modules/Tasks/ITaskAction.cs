namespace GalsaNia.Quatatia.Modules.Tasks
{
	/// <summary>
	/// What a task's button does (e.g. opens the shop where the task's card is sold).
	/// </summary>
	public interface ITaskAction
	{
		void Execute();
	}
}
