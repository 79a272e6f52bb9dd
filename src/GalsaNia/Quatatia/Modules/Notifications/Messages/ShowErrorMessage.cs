/*
 * Builds a standard popup with one localized OK button, the error icon and the given text, allowed
 * in foreign parks.
 */
using GalsaNia.Core.Messages;

using GalsaNia.Quatatia.Services;


namespace GalsaNia.Quatatia.Modules.Notifications.Messages
{
	public class ShowErrorMessage : ShowPopupMessage
	{
		/// <summary>
		/// When title is null, the localized general error title is used. The button has no
		/// handler, so clicking it only closes the popup.
		/// </summary>
		public ShowErrorMessage(object sender, string text, string title = null) : 
            base(sender, new NotificationConfig(typeof(StandardNotification), 
                                                new NotificationButton[1] { new NotificationButton(Loca.Get("alert_button_ok")) },
                                                new StandardNotificationData()
                                                {
                                                    Title = title != null ? title : Loca.Get("general_error"),
                                                    Content = text,
                                                    Icon = NotificationIcons.ERROR,
                                                    ShowInForeignPark = true
                                                }))
		{
		}
    }
}
