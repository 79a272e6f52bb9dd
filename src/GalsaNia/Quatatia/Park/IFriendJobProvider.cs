using System.Collections.Generic;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// A park object on which a visiting friend can do jobs (feed, clean, water ...).
	/// </summary>
	public interface IFriendJobProvider
	{
		IEnumerable<FriendTask> GetPotentialFriendJobs();
	}
}
