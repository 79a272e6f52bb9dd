namespace GalsaNia.Quatatia.Modules.Tasks
{
	/// <summary>
	/// Makes the tasks of the task types it knows (null for the others). param is the task's
	/// action split at ':', param[0] being the task type.
	/// </summary>
	public interface ITaskHandler
	{
		ITask CreateTask(string taskType, string[] param, float startCount, float startProgress, float target);

		/// <summary>
		/// Called when the player asks to do the task (may act at once and return null).
		/// </summary>
		ITaskAction CreateTaskAction(string taskType, string[] param);

		void CreateImageProvider(ITask iTask, string taskType, string[] param);
	}
}
