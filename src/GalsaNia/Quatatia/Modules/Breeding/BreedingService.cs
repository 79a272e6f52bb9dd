using System.Collections.Generic;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Breeding
{
	/// <summary>
	/// Remote calls of the "Breeding" service: the breeding task (get, start, restart, change the
	/// reward, assume finished, finish) and the breeding slots. Results arrive through the
	/// OnComplete events of the calls.
	/// </summary>
	public class BreedingService : BaseService
	{
		#region calls

		public readonly UpJsonCall<List<JToken>> getBreedingSlots;
		public readonly UpJsonCall<VOBreedingTask> getBreedingTask;
		public readonly UpJsonCall<VOBreedingTask> startBreedingTask;
		public readonly UpJsonCall<RestartBreedingTaskResponse> restartBreedingTask;
		public readonly UpJsonCall<VOBreedingTask> assumeBreedingTaskFinished;
		public readonly UpJsonCall<ChangeRewardResponse> changeBreedingTaskReward;
		public readonly UpJsonCall<VOBreedingTask> finishBreedingTask;

		#endregion

		public BreedingService(IRemoteServices remoting) : base(remoting, "Breeding")
		{
			getBreedingSlots = new UpJsonCall<List<JToken>>(this, "getBreedingSlots");
			getBreedingTask = new UpJsonCall<VOBreedingTask>(this, "getBreedingTask");
			startBreedingTask = new UpJsonCall<VOBreedingTask>(this, "startBreedingTask");
			restartBreedingTask = new UpJsonCall<RestartBreedingTaskResponse>(this, "restartBreedingTask");
			assumeBreedingTaskFinished = new UpJsonCall<VOBreedingTask>(this, "assumeBreedingTaskFinished");
			changeBreedingTaskReward = new UpJsonCall<ChangeRewardResponse>(this, "changeBreedingTaskReward");
			finishBreedingTask = new UpJsonCall<VOBreedingTask>(this, "finishBreedingTask");
		}

		#region commands

		public void GetBreedingSlots()
		{
			Send(getBreedingSlots);
		}

		public void GetBreedingTask()
		{
			Send(getBreedingTask);
		}

		/// <summary>
		/// Starts a new task of the chosen difficulty (1 to 3).
		/// </summary>
		public void StartBreedingTask(int difficulty)
		{
			Send(startBreedingTask, difficulty);
		}

		/// <summary>
		/// Replaces the running task with a new one for the reset_breeding_task price.
		/// </summary>
		public void RestartBreedingTask()
		{
			Send(restartBreedingTask);
		}

		/// <summary>
		/// Asks the server whether the current task is done once the client counts it as done.
		/// </summary>
		public void AssumeBreedingTaskFinished()
		{
			Send(assumeBreedingTaskFinished);
		}

		/// <summary>
		/// Swaps the reward card of the finished task for another one of its reward cards.
		/// </summary>
		public void ChangeBreedingTaskReward(int cardId)
		{
			Send(changeBreedingTaskReward, cardId);
		}

		/// <summary>
		/// Collects the reward of the finished task.
		/// </summary>
		public void FinishBreedingTask()
		{
			Send(finishBreedingTask);
		}

		#endregion

		private void Send<T>(UpJsonCall<T> call, params object[] parameters)
		{
			var message = RemoteServices.CreateMessage();
			call.PrepareMessage(message, parameters);
			RemoteServices.QueueMessage(call, message);
		}
	}
}
