/*
 * Bundles a popup component type, its buttons and its data, which ShowPopupMessage copies into its
 * own fields.
 */
using System;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Notifications
{
    public class NotificationConfig
    {
        public Type Type;
        public IEnumerable<NotificationButton> Buttons;
        public INotificationData Data;

        public NotificationConfig(Type type, IEnumerable<NotificationButton> buttons, INotificationData data)
        {
            this.Type = type;
            this.Buttons = buttons;
            this.Data = data;
        }

        /// <summary>
        /// Wraps a single button in a one-element array.
        /// </summary>
        public NotificationConfig(Type type, NotificationButton button, INotificationData data) : this(type, new[] { button }, data)
        {
        }
    }
}
