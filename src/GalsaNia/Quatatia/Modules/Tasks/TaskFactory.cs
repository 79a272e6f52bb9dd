/*
 * Turns a colon-separated action string into a task or task action by asking each registered
 * handler in registration order. The first non-null answer wins; if none answers, the result is
 * null. Handlers register directly or through the bus subscription.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Tasks.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks
{
	/// <summary>
	/// Routes task types to the task handlers, asked in the order they registered (directly or by
	/// RegisterTaskHandlerMessage).
	/// </summary>
	public class TaskFactory : ITaskFactory
	{
		private readonly List<ITaskHandler> _handlers = new List<ITaskHandler>();

		public TaskFactory(IMessageBus bus)
		{
			bus.Subscribe<RegisterTaskHandlerMessage>(message => RegisterTaskHandler(message.Handler));
		}

		public void RegisterTaskHandler(ITaskHandler handler)
		{
			if (!_handlers.Contains(handler))
			{
				_handlers.Add(handler);
			}
		}

		public ITask CreateTask(string action, float startCount, float startProgress, float target)
		{
			// For "build:12", param is ["build","12"]; param[0] picks the type, and the whole
			// array, type included, is passed on.
			string[] param = action.Split(':');
			// Iterating a copy lets a handler register another handler mid-loop without breaking
			// the enumeration.
			foreach (ITaskHandler handler in _handlers.ToArray())
			{
				ITask task = handler.CreateTask(param[0], param, startCount, startProgress, target);
				if (task != null)
				{
					handler.CreateImageProvider(task, param[0], param);
					return task;
				}
			}
			return null;
		}

		public ITaskAction CreateTaskAction(string action)
		{
			string[] param = action.Split(':');
			foreach (ITaskHandler handler in _handlers.ToArray())
			{
				ITaskAction taskAction = handler.CreateTaskAction(param[0], param);
				if (taskAction != null)
				{
					return taskAction;
				}
			}
			return null;
		}
	}
}
