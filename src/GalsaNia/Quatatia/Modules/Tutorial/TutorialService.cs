using System.Collections.Generic;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Modules.Tutorial
{
	/// <summary>
	/// Remote calls of the "Tutorial" service; getTutorialProgress is seeded by the start data.
	/// </summary>
	public class TutorialService : BaseService
	{
		public readonly UpJsonCall<List<TutorialProgress>> getTutorialProgress;
		public readonly UpJsonCall<List<TutorialProgress>> finishTutorialStep;

		public TutorialService(IRemoteServices remoting) : base(remoting, "Tutorial")
		{
			getTutorialProgress = new UpJsonCall<List<TutorialProgress>>(this, "getTutorialProgress");
			finishTutorialStep = new UpJsonCall<List<TutorialProgress>>(this, "finishTutorialStep");
		}

		public void GetTutorialProgress()
		{
			var message = RemoteServices.CreateMessage();
			getTutorialProgress.PrepareMessage(message);
			RemoteServices.QueueMessage(getTutorialProgress, message);
		}

		/// <summary>
		/// Moves the tutorial to its next step; the answer is the new progress list.
		/// </summary>
		public void FinishTutorialStep(string tutorialId)
		{
			var message = RemoteServices.CreateMessage();
			finishTutorialStep.PrepareMessage(message, tutorialId);
			RemoteServices.QueueMessage(finishTutorialStep, message);
		}
	}
}
