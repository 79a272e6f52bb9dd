using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Friends.Ignore
{
	/// <summary>
	/// Result of an ignore list call: a page of ignored users (data, offset, total) or, for adding
	/// and removing, whether it succeeded.
	/// </summary>
	public class IgnoreEventArgs : EventArgs
	{
		public bool success;

		public int offset;

		public int total;

		public List<VOFriend> data;
	}
}
