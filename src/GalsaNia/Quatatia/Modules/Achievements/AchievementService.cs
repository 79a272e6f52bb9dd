/*
 * Wraps three remote calls of the Achievements service as UpJsonCall fields. Each public method
 * takes a new message from RemoteServices, lets its call fill it, and queues it together with that
 * call. The call's OnComplete event then hands the typed answer to its listeners, such as
 * AchievementManager.
 */
using System.Collections.Generic;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Achievements.DataTransfer;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Modules.Achievements
{
	/// <summary>
	/// Remote calls of the "Achievements" service; getAchievements and getUserAchievements are
	/// seeded by the start data.
	/// </summary>
	public class AchievementService : BaseService
	{
		/// <summary>
		/// AchievementManager subscribes to these calls' OnComplete in its constructor, before its
		/// InitializeSelf sends the first requests.
		/// </summary>
		public readonly UpJsonCall<List<VOAchievement>> getAchievements;
		public readonly UpJsonCall<GetUserAchievementsResponse> getUserAchievements;
		public readonly UpJsonCall<bool> reachAchievement;

		public AchievementService(IRemoteServices remoting) : base(remoting, "Achievements")
		{
			getAchievements = new UpJsonCall<List<VOAchievement>>(this, "getAchievements");
			getUserAchievements = new UpJsonCall<GetUserAchievementsResponse>(this, "getUserAchievements");
			reachAchievement = new UpJsonCall<bool>(this, "reachAchievement");
		}

		public void GetAchievements()
		{
			var message = RemoteServices.CreateMessage();
			getAchievements.PrepareMessage(message);
			RemoteServices.QueueMessage(getAchievements, message);
		}

		public void GetUserAchievements()
		{
			var message = RemoteServices.CreateMessage();
			getUserAchievements.PrepareMessage(message);
			RemoteServices.QueueMessage(getUserAchievements, message);
		}

		/// <summary>
		/// Stores the level the player reached.
		/// </summary>
		public void ReachAchievement(int achievementId, int level)
		{
			var message = RemoteServices.CreateMessage();
			// The achievement id and the level go as the call's parameters, in that order; nothing
			// here reads the bool answer.
			reachAchievement.PrepareMessage(message, achievementId, level);
			RemoteServices.QueueMessage(reachAchievement, message);
		}
	}
}
