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

		public TutorialService(IRemoteServices remoting) : base(remoting, "Tutorial")
		{
			getTutorialProgress = new UpJsonCall<List<TutorialProgress>>(this, "getTutorialProgress");
		}

		public void GetTutorialProgress()
		{
			var message = RemoteServices.CreateMessage();
			getTutorialProgress.PrepareMessage(message);
			RemoteServices.QueueMessage(getTutorialProgress, message);
		}
	}
}
