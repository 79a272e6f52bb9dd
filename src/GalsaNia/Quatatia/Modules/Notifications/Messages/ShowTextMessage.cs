using GalsaNia.Core.Messages;

using GalsaNia.Quatatia.Services;


namespace GalsaNia.Quatatia.Modules.Notifications.Messages
{
	/// <summary>
	/// Message that allows showing a simple popup window only containing a text message.
	/// </summary>
	/// 
	/// <description>
	/// The window will be displayed using the standard <c>StandardNotification</c> component
	/// which includes the default style for this kind of popups.
	/// </description>
	public class ShowTextMessage : ShowPopupMessage
	{
        /// <summary>
        /// Creates the message instance with given parameters. Listeners will display the window using given title and specified image Icon.
        /// </summary>
        public ShowTextMessage(object sender, string text, string title, string icon, NotificationButton[] buttons = null) : 
            base(sender, new NotificationConfig(typeof(StandardNotification),
                                                buttons == null ? new NotificationButton[1] { new NotificationButton(Loca.Get("alert_button_ok")) } : buttons,
                                                new StandardNotificationData()
                                                {
                                                    Title = title,
                                                    Content = text,
                                                    Icon = icon,
                                                    ShowInForeignPark = true
                                                }))
        {
        }
    }
}
