using System;
using GalsaNia.Quatatia.Modules.Tasks.Progress;

namespace GalsaNia.Quatatia.Modules.Tasks
{
	/// <summary>
	/// A task whose progress is a counter's rise since the task was given (counter minus start
	/// count), read again on every trigger; it never falls below the progress already made.
	/// </summary>
	public class CountingTask : Task
	{
		private readonly ITaskProgress _progress;

		public CountingTask(float target, float startCount, float startProgress, ITaskProgress progress)
			: base(target, startCount, startProgress)
		{
			_progress = progress;
			Progress = Math.Min(target, NextProgress(0f));
		}

		protected override float NextProgress(float amount)
		{
			return Math.Max(Progress, _progress.GetCount() - StartCount);
		}
	}
}
