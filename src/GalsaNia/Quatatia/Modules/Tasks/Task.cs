using System;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Tasks.TaskIconProvider;
using GalsaNia.Quatatia.Modules.Tasks.Trigger;

namespace GalsaNia.Quatatia.Modules.Tasks
{
	/// <summary>
	/// A task that counts its triggers: each trigger adds its amount to the progress, which starts
	/// at the progress already made and stops at the target.
	/// </summary>
	public class Task : ITask
	{
		#region Private Members

		private readonly List<ITaskTrigger> _triggers = new List<ITaskTrigger>();

		#endregion


		#region Constructor

		public Task(float target, float startCount, float startProgress)
		{
			Target = target;
			StartCount = startCount;
			Progress = Math.Min(target, startProgress);
		}

		#endregion


		#region ITask Members

		public float Target { get; private set; }

		/// <summary>
		/// The counter's value when the task was given.
		/// </summary>
		public float StartCount { get; private set; }

		public float Progress { get; protected set; }

		public bool IsFinished
		{
			get { return Progress >= Target; }
		}

		public ITaskImageProvider IconProvider { get; set; }

		public event Action<ITask> Changed;

		public void AddTrigger(ITaskTrigger trigger)
		{
			_triggers.Add(trigger);
			trigger.Start(OnTriggered);
		}

		public void Dispose()
		{
			foreach (ITaskTrigger trigger in _triggers)
			{
				trigger.Stop();
			}
			_triggers.Clear();
		}

		#endregion


		#region Protected

		protected virtual float NextProgress(float amount)
		{
			return Progress + amount;
		}

		#endregion


		#region Private

		private void OnTriggered(float amount)
		{
			if (IsFinished)
			{
				return;
			}
			float next = Math.Min(Target, NextProgress(amount));
			if (next != Progress)
			{
				Progress = next;
				if (Changed != null)
				{
					Changed(this);
				}
			}
		}

		#endregion
	}
}
