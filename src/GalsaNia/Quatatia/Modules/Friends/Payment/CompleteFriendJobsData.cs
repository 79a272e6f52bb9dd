using GalsaNia.Quatatia.User;

namespace GalsaNia.Quatatia.Modules.Friends.Payment
{
	/// <summary>
	/// Data of a bought friend job completion: the XP it granted.
	/// </summary>
	public class CompleteFriendJobsData
	{
		public ReceivedXp GrantedXp { get; set; }
	}
}
