namespace GalsaNia.Quatatia.Modules.Tasks
{
	/// <summary>
	/// Makes tasks from their action string ("type:param1:param2") through the registered task
	/// handlers.
	/// </summary>
	public interface ITaskFactory
	{
		void RegisterTaskHandler(ITaskHandler handler);

		/// <summary>
		/// The first handler's task for the action's type, with its icon; null when no handler
		/// knows the type.
		/// </summary>
		ITask CreateTask(string action, float startCount, float startProgress, float target);

		ITaskAction CreateTaskAction(string action);
	}
}
