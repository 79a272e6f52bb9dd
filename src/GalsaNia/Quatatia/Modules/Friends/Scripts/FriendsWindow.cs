using System.Collections;
using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Friends.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Services;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
	/// <summary>
	/// The friends window that the menu, the friend tasks and the return from a friend's park open.
	/// Its lists fill from the friends manager when it is shown: a row a friend (a pending invite is
	/// no friend yet and gets none; a picked friend shows
	/// in the details, where the note is kept, and can be visited or removed), a row an inbox mail (a
	/// picked mail shows its text), the form for a new mail and the ignore list.
	/// </summary>
	public class FriendsWindow : BaseWindow
	{
		#region Editor Public Members

		public UIGrid FriendsGrid;
		public GameObject FriendPrefab;
		public FriendDetails Details;
		public UIGrid MessagesGrid;
		public GameObject MessagePrefab;
		public UILabel MessageText;
		public UIInput Recipient;
		public UIInput Subject;
		public UIInput Content;
		public FriendIgnoreListView IgnoreList;

		#endregion

		#region Private Members

		private IFriendsManager _friends;
		private readonly Dictionary<GameObject, IFriend> _friendRows = new Dictionary<GameObject, IFriend>();
		private readonly List<GameObject> _messageRows = new List<GameObject>();

		#endregion

		#region Protected Methods

		protected override void registerServices()
		{
			base.registerServices();
			_friends = _serviceLocator.GetService<IFriendsManager>();
		}

		/// <summary>
		/// The row prefabs are templates, not rows.
		/// </summary>
		public override void OnAwake()
		{
			base.OnAwake();
			FriendPrefab.SetActive(false);
			MessagePrefab.SetActive(false);
		}

		protected override void Init()
		{
			base.Init();
			AddSubscribtionForCleanup(_bus.Subscribe<FriendsChangedMessage>(OnFriendsChanged));
			AddSubscribtionForCleanup(_bus.Subscribe<FriendRemovedMessage>(m => _friends.RefreshFriends()));
			AddSubscribtionForCleanup(_bus.Subscribe<FriendMessagesChangedMessage>(OnMessagesChanged));
			AddSubscribtionForCleanup(_bus.Subscribe<FriendMessageReceivedMessage>(m => MessageText.text = m.Message.Data));
			AddSubscribtionForCleanup(_bus.Subscribe<FriendMessageCreatedMessage>(OnMessageCreated));
			Details.gameObject.SetActive(false);
			_friends.RefreshFriends();
			_friends.GetInboxMessages();
			StartCoroutine(RefreshIgnoreList());
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// A friend's row: the details show that friend.
		/// </summary>
		public void OnFriendSelected(GameObject row)
		{
			Details.gameObject.SetActive(true);
			Details.Friend = _friendRows[row];
		}

		public void OnVisitFriend()
		{
			IFriend friend = Details.Friend;
			OnCloseClicked();
			_friends.VisitFriend(friend);
		}

		public void OnRemoveFriend()
		{
			_friends.RemoveFriend(Details.Friend.Id);
			Details.gameObject.SetActive(false);
		}

		public void OnInvite()
		{
			_friends.OpenFriendInvite();
		}

		/// <summary>
		/// A mail's row: fetches the mail, whose text then shows.
		/// </summary>
		public void OnMessageSelected(GameObject row)
		{
			_friends.GetMessage(row.GetComponent<FriendMessageViewModel>().FriendMessage.Id);
		}

		public void OnSendMessage()
		{
			_friends.SendMessage(Recipient.value, Subject.value, Content.value);
		}

		#endregion

		#region Private Methods

		private void OnFriendsChanged(FriendsChangedMessage m)
		{
			Clear(_friendRows.Keys);
			_friendRows.Clear();
			foreach (IFriend friend in m.Friends)
			{
				if (((VOFriend)friend).State != FriendState.Accepted)
				{
					continue;
				}
				GameObject row = AddRow(FriendsGrid, FriendPrefab, "Friend" + _friendRows.Count);
				row.GetComponent<UILabel>().text = friend.Name;
				_friendRows[row] = friend;
			}
			FriendsGrid.repositionNow = true;
		}

		private void OnMessagesChanged(FriendMessagesChangedMessage m)
		{
			if (m.MessageBox != MessageBoxType.Inbox)
			{
				return;
			}
			Clear(_messageRows);
			_messageRows.Clear();
			foreach (IFriendMessage message in m.Messages)
			{
				GameObject row = AddRow(MessagesGrid, MessagePrefab, "Message" + _messageRows.Count);
				row.GetComponent<FriendMessageViewModel>().FriendMessage = message;
				_messageRows.Add(row);
			}
			MessagesGrid.repositionNow = true;
		}

		/// <summary>
		/// A sent mail clears the form; a failed one leaves it for another try.
		/// </summary>
		private void OnMessageCreated(FriendMessageCreatedMessage m)
		{
			if (m.Result == CreateMessageResult.SUCCESS)
			{
				Subject.value = string.Empty;
				Content.value = string.Empty;
			}
			else
			{
				_bus.Publish(new ShowErrorMessage(this, Loca.Get("general_error")));
			}
		}

		/// <summary>
		/// The ignore list loads once it is awake too, a frame after the window.
		/// </summary>
		private IEnumerator RefreshIgnoreList()
		{
			yield return null;
			IgnoreList.Refresh();
		}

		private static GameObject AddRow(UIGrid grid, GameObject prefab, string name)
		{
			GameObject row = NGUITools.AddChild(grid.gameObject, prefab);
			row.name = name;
			row.SetActive(true);
			return row;
		}

		private static void Clear(IEnumerable<GameObject> rows)
		{
			foreach (GameObject row in rows)
			{
				Object.Destroy(row);
			}
		}

		#endregion
	}
}
