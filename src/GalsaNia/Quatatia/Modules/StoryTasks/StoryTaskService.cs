using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.StoryTasks.DataTransfer;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Modules.StoryTasks
{
	/// <summary>
	/// Remote calls of the "StoryTasks" service; getStoryTasksInfo is seeded by the start data.
	/// </summary>
	public class StoryTaskService : BaseService
	{
		public readonly UpJsonCall<GetStoryTasksInfoResponse> getStoryTasksInfo;
		public readonly UpJsonCall<bool> finishStoryTask;

		public StoryTaskService(IRemoteServices remoting) : base(remoting, "StoryTasks")
		{
			getStoryTasksInfo = new UpJsonCall<GetStoryTasksInfoResponse>(this, "getStoryTasksInfo");
			finishStoryTask = new UpJsonCall<bool>(this, "finishStoryTask");
		}

		public void GetStoryTasksInfo()
		{
			var message = RemoteServices.CreateMessage();
			getStoryTasksInfo.PrepareMessage(message);
			RemoteServices.QueueMessage(getStoryTasksInfo, message);
		}

		/// <summary>
		/// Reports the story task as done; the server grants its reward and opens the next one.
		/// </summary>
		public void FinishStoryTask(int storyTaskId)
		{
			var message = RemoteServices.CreateMessage();
			finishStoryTask.PrepareMessage(message, storyTaskId);
			RemoteServices.QueueMessage(finishStoryTask, message);
		}
	}
}
