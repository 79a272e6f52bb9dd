using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
	/// <summary>
	/// The players the server suggests as friends.
	/// </summary>
	public class FriendSuggestionsNotificationData : StandardNotificationData
	{
		public List<VOFriendSuggestion> FriendSuggestions { get; set; }
	}
}
