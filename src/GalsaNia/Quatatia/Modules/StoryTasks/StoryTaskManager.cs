using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.StoryTasks.DataTransfer;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Messages;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.StoryTasks
{
	/// <summary>
	/// Runs the open story tasks (seeded by the start data) through the task factory and reports
	/// each as done when it reaches its target; then the balance (reward) and the story (next
	/// tasks) are read again.
	/// </summary>
	public class StoryTaskManager : InitializableService, IStoryTaskManager
	{
		private readonly StoryTaskService _service;
		private readonly ITaskFactory _factory;
		private readonly Dictionary<int, ITask> _tasks = new Dictionary<int, ITask>();
		private readonly HashSet<int> _finishing = new HashSet<int>();
		private List<VOStoryTask> _storyTasks = new List<VOStoryTask>();

		public StoryTaskManager(IMessageBus bus, StoryTaskService service, ITaskFactory factory) : base(bus)
		{
			_service = service;
			_factory = factory;
			_service.getStoryTasksInfo.OnComplete += OnStoryTasksReceived;
			_service.finishStoryTask.OnComplete += OnStoryTaskFinished;
			bus.Subscribe<RegisterTaskHandlerMessage>(OnTaskHandlerRegistered);
		}

		public IEnumerable<VOStoryTask> Tasks
		{
			get { return _storyTasks; }
		}

		public ITask GetTask(int storyTaskId)
		{
			ITask task;
			return _tasks.TryGetValue(storyTaskId, out task) ? task : null;
		}

		/// <summary>
		/// After the task handlers have registered.
		/// </summary>
		public override InitPriority Priority
		{
			get { return InitPriority.NEUTRAL; }
		}

		protected override void InitializeSelf()
		{
			_service.GetStoryTasksInfo();
		}

		protected override void DeInitializeSelf()
		{
			ClearTasks();
		}

		private void OnStoryTasksReceived(GetStoryTasksInfoResponse response)
		{
			ClearTasks();
			_storyTasks = response == null || response.Tasks == null ? new List<VOStoryTask>() : response.Tasks;
			StartTasks();
			IsInitializedSelf = true;
		}

		/// <summary>
		/// Starts the story tasks not running yet (also when a handler came or learnt new task
		/// types after the story tasks were read).
		/// </summary>
		private void StartTasks()
		{
			foreach (VOStoryTask storyTask in _storyTasks.ToArray())
			{
				if (_tasks.ContainsKey(storyTask.Id) || _finishing.Contains(storyTask.Id))
				{
					continue;
				}
				ITask task = _factory.CreateTask(storyTask.Action, storyTask.Count, storyTask.Progress, storyTask.Target);
				if (task != null)
				{
					_tasks[storyTask.Id] = task;
					task.Changed += changed => OnTaskChanged(storyTask, changed);
					OnTaskChanged(storyTask, task);
				}
			}
		}

		private void OnTaskHandlerRegistered(RegisterTaskHandlerMessage message)
		{
			StartTasks();
		}

		private void OnTaskChanged(VOStoryTask storyTask, ITask task)
		{
			storyTask.Progress = task.Progress;
			if (task.IsFinished && _finishing.Add(storyTask.Id))
			{
				task.Dispose();
				_service.FinishStoryTask(storyTask.Id);
			}
		}

		private void OnStoryTaskFinished(bool success)
		{
			ServiceLocator.Instance.GetService<IBalanceProvider>().RefreshBalance();
			_service.GetStoryTasksInfo();
		}

		private void ClearTasks()
		{
			foreach (ITask task in _tasks.Values)
			{
				task.Dispose();
			}
			_tasks.Clear();
			_finishing.Clear();
		}
	}
}
