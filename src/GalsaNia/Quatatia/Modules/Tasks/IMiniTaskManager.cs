using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Tasks.DataTransfer;

namespace GalsaNia.Quatatia.Modules.Tasks
{
	/// <summary>
	/// The player's mini tasks: the catalog, the tasks given and their running progress.
	/// </summary>
	public interface IMiniTaskManager
	{
		/// <summary>
		/// The catalog task; null when unknown.
		/// </summary>
		VOMiniTask GetTask(int taskId);

		IEnumerable<UserTaskAndProgress> UserTasks { get; }

		/// <summary>
		/// The running task of the player's task; null when no handler knows its type.
		/// </summary>
		ITask GetUserTask(int userTaskId);

		/// <summary>
		/// Does what the task's button does.
		/// </summary>
		void DoTaskAction(int userTaskId);
	}
}
