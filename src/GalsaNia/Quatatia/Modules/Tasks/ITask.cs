using System;
using GalsaNia.Quatatia.Modules.Tasks.TaskIconProvider;
using GalsaNia.Quatatia.Modules.Tasks.Trigger;

namespace GalsaNia.Quatatia.Modules.Tasks
{
	/// <summary>
	/// A running task: its triggers move Progress towards Target; Changed is raised on each move.
	/// </summary>
	public interface ITask
	{
		float Target { get; }

		float Progress { get; }

		bool IsFinished { get; }

		ITaskImageProvider IconProvider { get; set; }

		event Action<ITask> Changed;

		void AddTrigger(ITaskTrigger trigger);

		/// <summary>
		/// Stops the triggers; the task no longer moves.
		/// </summary>
		void Dispose();
	}
}
