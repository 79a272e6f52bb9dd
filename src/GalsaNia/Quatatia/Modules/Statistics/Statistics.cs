using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Statistics.DataTransfer;
using GalsaNia.Quatatia.Modules.Statistics.Messages;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Messages;
using GalsaNia.Quatatia.Modules.Tasks.Progress;
using GalsaNia.Quatatia.Modules.Tasks.Trigger;
using GalsaNia.Quatatia.User;

namespace GalsaNia.Quatatia.Modules.Statistics
{
	/// <summary>
	/// The statistic counters, loaded from user."getStatistics" (seeded by the start data) and fed
	/// by the jobs. As a task handler it makes counting tasks for the task types that the jobs
	/// link to their counters with AddTaskStat.
	/// </summary>
	public class Statistics : InitializableService, IStatistics, ITaskHandler
	{
		#region Private Members

		private readonly UserService _userService;
		private readonly Dictionary<string, float> _values = new Dictionary<string, float>();
		private readonly Dictionary<string, ITaskStat> _taskStats = new Dictionary<string, ITaskStat>();

		#endregion


		#region Constructor

		public Statistics(IMessageBus bus, UserService userService, ITaskFactory taskFactory) : base(bus)
		{
			_userService = userService;
			// Subscribed at once, so the start data's seed reaches the counters even before start.
			_userService.getStatistics.OnComplete += OnStatisticsReceived;
			_userService.getStatistic.OnComplete += OnStatisticReceived;
			taskFactory.RegisterTaskHandler(this);
		}

		#endregion


		#region IStatistics Members

		public float GetStat(string name)
		{
			float value;
			return _values.TryGetValue(name, out value) ? value : 0f;
		}

		public void IncrementStat(string name, float amount = 1f)
		{
			SetStat(name, GetStat(name) + amount);
		}

		public void SetStat(string name, float value)
		{
			float old = GetStat(name);
			_values[name] = value;
			if (old != value)
			{
				_bus.Publish(new StatisticChangedMessage(this, name, old, value));
			}
		}

		public void RefreshStat(string name)
		{
			_userService.GetStatistic(name);
		}

		/// <summary>
		/// The first stat registered for a task type wins. A new task type is announced (the jobs
		/// add theirs when their park objects load, after the tasks may have been read), so that
		/// tasks of that type waiting for a handler start.
		/// </summary>
		public void AddTaskStat(ITaskStat stat)
		{
			if (!_taskStats.ContainsKey(stat.TaskType))
			{
				_taskStats.Add(stat.TaskType, stat);
				_bus.Publish(new RegisterTaskHandlerMessage(this));
			}
		}

		#endregion


		#region ITaskHandler Members

		public ITask CreateTask(string taskType, string[] param, float startCount, float startProgress, float target)
		{
			ITaskStat stat;
			if (!_taskStats.TryGetValue(taskType, out stat))
			{
				return null;
			}
			ITask task = new CountingTask(target, startCount, startProgress, new StatisticTaskProgress(this, stat.StatField));
			task.AddTrigger(new StatisticChangedTrigger(_bus, stat.StatField));
			return task;
		}

		public ITaskAction CreateTaskAction(string taskType, string[] param)
		{
			return null;
		}

		public void CreateImageProvider(ITask iTask, string taskType, string[] param)
		{
		}

		#endregion


		#region InitializableService

		public override InitPriority Priority
		{
			get { return InitPriority.DataProvider; }
		}

		protected override void InitializeSelf()
		{
			// Answered from the start data's seed when there is one, else by the server.
			_userService.GetStatistics();
		}

		#endregion


		#region Private

		private void OnStatisticsReceived(Dictionary<string, float> values)
		{
			if (values != null)
			{
				foreach (var pair in values)
				{
					SetStat(pair.Key, pair.Value);
				}
			}
			IsInitializedSelf = true;
		}

		private void OnStatisticReceived(GetStatisticResponse response)
		{
			SetStat(response.Name, response.Value);
		}

		#endregion
	}
}
