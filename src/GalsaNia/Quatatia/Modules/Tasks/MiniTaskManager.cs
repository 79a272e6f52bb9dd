using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Rewards.Messages;
using GalsaNia.Quatatia.Modules.Tasks.DataTransfer;
using GalsaNia.Quatatia.Modules.Tasks.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Tasks
{
	/// <summary>
	/// Runs the player's mini tasks: loads the catalog and the player's tasks (seeded by the start
	/// data), makes a running task for each through the task factory, and reports a task as done
	/// when its progress reaches the target; then the balance (reward) and the task list (next
	/// task) are read again.
	/// </summary>
	public class MiniTaskManager : InitializableService, IMiniTaskManager
	{
		#region Private Members

		private readonly TaskService _service;
		private readonly ITaskFactory _factory;
		private readonly Dictionary<int, ITask> _tasks = new Dictionary<int, ITask>();
		private readonly HashSet<int> _finishing = new HashSet<int>();
		private List<VOMiniTask> _catalog;
		private List<UserTaskAndProgress> _userTasks;
		// Tasks start once the park and the card manager are there (InitializeSelf), which asks for both lists again.
		private bool _started;

		#endregion


		#region Constructor

		public MiniTaskManager(IMessageBus bus, TaskService service, ITaskFactory factory) : base(bus)
		{
			_service = service;
			_factory = factory;
			_service.getTasks.OnComplete += OnTasksReceived;
			_service.getUserTasksAndProgress.OnComplete += OnUserTasksReceived;
			_service.finishTask.OnComplete += OnTaskFinished;
			bus.Subscribe<UserTaskGeneratedMessage>(OnUserTaskGenerated);
			bus.Subscribe<RegisterTaskHandlerMessage>(OnTaskHandlerRegistered);
		}

		#endregion


		#region IMiniTaskManager Members

		public VOMiniTask GetTask(int taskId)
		{
			return _catalog == null ? null : _catalog.FirstOrDefault(each => each.Id == taskId);
		}

		public IEnumerable<UserTaskAndProgress> UserTasks
		{
			get { return _userTasks ?? Enumerable.Empty<UserTaskAndProgress>(); }
		}

		public ITask GetUserTask(int userTaskId)
		{
			ITask task;
			return _tasks.TryGetValue(userTaskId, out task) ? task : null;
		}

		public void DoTaskAction(int userTaskId)
		{
			UserTaskAndProgress userTask = UserTasks.FirstOrDefault(each => each.Id == userTaskId);
			VOMiniTask definition = userTask == null ? null : GetTask(userTask.TaskId);
			if (definition != null)
			{
				ITaskAction action = _factory.CreateTaskAction(definition.Action);
				if (action != null)
				{
					action.Execute();
				}
			}
		}

		#endregion


		#region InitializableService

		/// <summary>
		/// After the task handlers have registered.
		/// </summary>
		public override InitPriority Priority
		{
			get { return InitPriority.NEUTRAL; }
		}

		/// <summary>
		/// The card manager makes the icons of card tasks from its catalog; build tasks count the
		/// own park's objects when they start.
		/// </summary>
		protected override IEnumerable<IInitializable> Dependencies
		{
			get { return new[] { ServiceLocator.Instance.GetService<IInstanceManager>() as IInitializable, ServiceLocator.Instance.GetService<ICardManager>() as IInitializable }; }
		}

		protected override void InitializeSelf()
		{
			// Both lists are asked for again; tasks start when both answers are in.
			_started = true;
			_catalog = null;
			_userTasks = null;
			_service.GetTasks();
			_service.GetUserTasksAndProgress();
		}

		protected override void DeInitializeSelf()
		{
			_started = false;
			ClearTasks();
		}

		#endregion


		#region Private

		private void OnTasksReceived(GetTasksResponse tasks)
		{
			_catalog = tasks ?? new List<VOMiniTask>();
			StartTasks();
		}

		private void OnUserTasksReceived(List<UserTaskAndProgress> userTasks)
		{
			_userTasks = userTasks ?? new List<UserTaskAndProgress>();
			StartTasks();
		}

		private void OnUserTaskGenerated(UserTaskGeneratedMessage message)
		{
			if (_started && _userTasks != null && _userTasks.All(each => each.Id != message.Task.Id))
			{
				var userTask = new UserTaskAndProgress { Id = message.Task.Id, TaskId = message.Task.TaskId, Count = message.Task.Count };
				_userTasks.Add(userTask);
				StartTask(userTask);
			}
		}

		/// <summary>
		/// Once the catalog and the player's tasks are both known.
		/// </summary>
		private void StartTasks()
		{
			if (!_started || _catalog == null || _userTasks == null)
			{
				return;
			}
			ClearTasks();
			foreach (UserTaskAndProgress userTask in _userTasks.ToArray())
			{
				StartTask(userTask);
			}
			IsInitializedSelf = true;
		}

		/// <summary>
		/// A handler came or learnt new task types: the tasks no handler knew yet start now.
		/// </summary>
		private void OnTaskHandlerRegistered(RegisterTaskHandlerMessage message)
		{
			if (!_started || _catalog == null || _userTasks == null)
			{
				return;
			}
			foreach (UserTaskAndProgress userTask in _userTasks.ToArray())
			{
				if (!_tasks.ContainsKey(userTask.Id) && !_finishing.Contains(userTask.Id))
				{
					StartTask(userTask);
				}
			}
		}

		private void StartTask(UserTaskAndProgress userTask)
		{
			VOMiniTask definition = GetTask(userTask.TaskId);
			ITask task = definition == null ? null : _factory.CreateTask(definition.Action, userTask.Count, userTask.Progress, definition.Target);
			if (task == null)
			{
				return;
			}
			_tasks[userTask.Id] = task;
			task.Changed += changed => OnTaskChanged(userTask, changed);
			OnTaskChanged(userTask, task);
		}

		private void OnTaskChanged(UserTaskAndProgress userTask, ITask task)
		{
			userTask.Progress = task.Progress;
			if (task.IsFinished && _finishing.Add(userTask.Id))
			{
				task.Dispose();
				_service.FinishTask(userTask.Id);
			}
		}

		private void OnTaskFinished(bool success)
		{
			ServiceLocator.Instance.GetService<IBalanceProvider>().RefreshBalance();
			_service.GetUserTasksAndProgress();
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

		#endregion
	}
}
