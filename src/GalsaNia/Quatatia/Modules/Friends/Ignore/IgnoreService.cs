/*
 * Each method creates a new call object for its request and passes the result and error callbacks
 * straight to Call along with the arguments, so answers go to the caller's callbacks rather than
 * to shared call fields as in FriendsService.
 */
using System;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Modules.Friends.Ignore
{
	/// <summary>
	/// Server calls of the "Ignore" service: the users the player has blocked.
	/// </summary>
	public class IgnoreService : BaseService
	{
		public IgnoreService(IRemoteServices remoting)
			: base(remoting, "Ignore")
		{
		}

		#region Public Methods

		public void GetIgnores(int count, int offset, Action<IgnoreEventArgs> resultCallback, Action<WebError> errorCallback)
		{
			// Count goes before offset, the same order as the paged calls of FriendsService.
			new UpJsonCall<IgnoreEventArgs>(this, "getIgnores").Call(resultCallback, errorCallback, count, offset);
		}

		public void CreateIgnoreByUsername(string name, Action<bool> resultCallback, Action<WebError> errorCallback)
		{
			new UpJsonCall<bool>(this, "createIgnoreByUsername").Call(resultCallback, errorCallback, name);
		}

		public void RemoveIgnore(int userId, Action<bool> resultCallback, Action<WebError> errorCallback)
		{
			new UpJsonCall<bool>(this, "removeIgnore").Call(resultCallback, errorCallback, userId);
		}

		#endregion
	}
}
