/*
 * Turns each ignore list request into one event. Every public method hands the service a success
 * callback and an error callback, and both end in Raise on the same event. Adding and removing
 * wrap the server's bool in fresh event args, while fetching passes the server's own args object
 * through unchanged.
 */
using System;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;

namespace GalsaNia.Quatatia.Modules.Friends.Ignore
{
	/// <summary>
	/// The player's ignore list: blocked users can neither invite nor mail the player. Every call
	/// reports through its event; a failed request reports success = false.
	/// </summary>
	public class IgnoreManager
	{
		#region Private Members

		private readonly IgnoreService _service;

		#endregion

		#region Events

		public event EventHandler<IgnoreEventArgs> OnGetIgnoresComplete;

		public event EventHandler<IgnoreEventArgs> OnIgnoreUserComplete;

		public event EventHandler<IgnoreEventArgs> OnRemoveIgnoredUserComplete;

		#endregion

		public IgnoreManager(IgnoreService service)
		{
			_service = service;
		}

		#region Public Methods

		public void getIgnores(int count, int offset)
		{
			_service.GetIgnores(count, offset, result => Raise(OnGetIgnoresComplete, result), error => Failed(OnGetIgnoresComplete, error));
		}

		public void createIgnoreByUsername(string name)
		{
			_service.CreateIgnoreByUsername(name, success => Raise(OnIgnoreUserComplete, new IgnoreEventArgs { success = success }), error => Failed(OnIgnoreUserComplete, error));
		}

		public void removeIgnore(int userId)
		{
			_service.RemoveIgnore(userId, success => Raise(OnRemoveIgnoredUserComplete, new IgnoreEventArgs { success = success }), error => Failed(OnRemoveIgnoredUserComplete, error));
		}

		#endregion

		#region Private

		private void Raise(EventHandler<IgnoreEventArgs> handler, IgnoreEventArgs args)
		{
			// With no subscribers the event field is null, and the result is dropped.
			if (handler != null)
			{
				handler(this, args);
			}
		}

		private void Failed(EventHandler<IgnoreEventArgs> handler, WebError error)
		{
			Logger.Log("[Ignore] request failed: " + error.message, LogLevel.Debug);
			// Only success is set here, so data stays null and offset and total stay 0; listeners
			// must check success before reading a page.
			Raise(handler, new IgnoreEventArgs { success = false });
		}

		#endregion
	}
}
