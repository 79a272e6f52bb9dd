/*
 * Popup that shows the invite title and, when the invite button is clicked, notifies the friends
 * manager through the global service locator and then closes itself.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
	public class FriendInviteNotification : AbstractNotification<StandardNotificationData>
	{
		public UILabel Title;
		public UILabel InputLabel;
		
		protected override void ProcessData(StandardNotificationData data)
		{
			Title.text = data.Title;
		}

		public void OnInviteClicked()
		{
			ServiceLocator.Instance.GetService<IFriendsManager>().OnInviteClosed(this);
			Close();
		}
	}
}
