using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Friends
{
	/// <summary>
	/// The friends feature: friend list and invites, notes, mail, the friend park visit and its
	/// jobs. Results arrive as bus messages (Friends.Messages) and popups.
	/// </summary>
	public interface IFriendsManager
	{
		#region Friends

		void RefreshFriends();

		void RefreshBuddies();

		void RefreshStars();

		void OpenFriendInvite();

		void OnInviteClosed(INotification notification);

		void ValidateInvite(string name);

		void RemoveFriend(int id);

		void UpdateNote(int id, string note);

		#endregion

		#region Mail

		void RefreshUnreadMessages();

		void GetInboxMessages();

		void GetOffsettedInboxMessages(int count, int offset);

		void GetOutboxMessages(int count, int offset);

		void GetMessage(int messageId);

		void SendMessage(string recipient, string subject, string content);

		void SendMessage(int[] recipients, string subject, string content);

		void DeleteMessage(int messageId);

		void DeleteMessages(int[] messageIds);

		#endregion

		#region Visit

		void VisitFriend(IFriend friend);

		IFriendsUiSubject GetVisitingFriend();

		void GetFriendStarLogJobs(IFriend friend);

		#endregion
	}
}
