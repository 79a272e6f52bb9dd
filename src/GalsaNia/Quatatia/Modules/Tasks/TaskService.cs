using System.Collections.Generic;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Tasks.DataTransfer;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Modules.Tasks
{
	/// <summary>
	/// Remote calls of the "Tasks" service. getTasks and getUserTasksAndProgress are seeded by the
	/// start data.
	/// </summary>
	public class TaskService : BaseService
	{
		public readonly UpJsonCall<GetTasksResponse> getTasks;
		public readonly UpJsonCall<List<UserTaskAndProgress>> getUserTasksAndProgress;
		public readonly UpJsonCall<bool> finishTask;

		public TaskService(IRemoteServices remoting) : base(remoting, "Tasks")
		{
			getTasks = new UpJsonCall<GetTasksResponse>(this, "getTasks");
			getUserTasksAndProgress = new UpJsonCall<List<UserTaskAndProgress>>(this, "getUserTasksAndProgress");
			finishTask = new UpJsonCall<bool>(this, "finishTask");
		}

		public void GetTasks()
		{
			var message = RemoteServices.CreateMessage();
			getTasks.PrepareMessage(message);
			RemoteServices.QueueMessage(getTasks, message);
		}

		public void GetUserTasksAndProgress()
		{
			var message = RemoteServices.CreateMessage();
			getUserTasksAndProgress.PrepareMessage(message);
			RemoteServices.QueueMessage(getUserTasksAndProgress, message);
		}

		/// <summary>
		/// Reports the player's task as done; the server grants its reward and gives the next task.
		/// </summary>
		public void FinishTask(int userTaskId)
		{
			var message = RemoteServices.CreateMessage();
			finishTask.PrepareMessage(message, userTaskId);
			RemoteServices.QueueMessage(finishTask, message);
		}
	}
}
