/*
 * Bus message reporting the component type of a popup that closed; the type is set once at
 * construction.
 */
using GalsaNia.Core.Messages;

using System;

namespace GalsaNia.Quatatia.Modules.Notifications.Messages
{
	public class PopupClosedMessage : MessageBase
	{
		public PopupClosedMessage(object sender, Type popupType) : base(sender)
		{
			this.PopupType = popupType;
		}
		
		public Type PopupType
		{
			get;
			private set;
		}
	}
}
