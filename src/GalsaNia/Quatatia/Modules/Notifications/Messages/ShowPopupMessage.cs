/*
 * Bus message naming which popup component to show, with which buttons and data. Delay is stored
 * internally as an absolute real-time deadline.
 */
using System.Collections.Generic;
using UnityEngine;
using GalsaNia.Core.Messages;

using System;

namespace GalsaNia.Quatatia.Modules.Notifications.Messages
{
	public class ShowPopupMessage : MessageBase
	{
		private float delay {get; set;}

        public IEnumerable<NotificationButton> Buttons;
		public INotificationData Data;
		public Type PopupType;

        public ShowPopupMessage(object sender, NotificationConfig config) 
			: base(sender)
		{
			this.PopupType = config.Type;
            this.Buttons = config.Buttons;
			Data = config.Data;
		}

		public ShowPopupMessage(object sender, Type type, IEnumerable<NotificationButton> buttons, INotificationData data ) 
			: base(sender)
		{
			this.PopupType = type;
            this.Buttons = buttons;
			Data = data;
		}

		public float Delay
		{
			get
			{
				// Example: setting Delay to 30 at real time 100 stores 130. Reading it at 110
				// returns 20, and after 130 the value is negative.
				return delay - Time.realtimeSinceStartup;
			}

			set
			{
				delay = value + Time.realtimeSinceStartup;
			}
		}
		
	    public int TypeId { get; set; }
        public int Id { get; set; }
	}
}
