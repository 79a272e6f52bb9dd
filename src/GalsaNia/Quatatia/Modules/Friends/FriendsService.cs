/*
 * Wraps the friends server methods as one call object each. The constructor creates every call
 * object, bound to this service and named after the server method it stands for. Each public
 * method forwards its arguments to the private Send, which builds a fresh message from the shared
 * remote services, lets the call object write the method and arguments into it, and queues it
 * together with that call object.
 */
using System.Collections.Generic;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Friends.Backend;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Modules.Friends
{
	/// <summary>
	/// Server calls of the "Friends" service: friend list, invites, notes, mail, friend jobs and
	/// suggestions. Each method only queues its request; the result arrives on the call field of
	/// the same name.
	/// </summary>
	public class FriendsService : BaseService
	{
		#region Calls
		/// <summary>
		/// Public so callers can reach each call's outcome; every field is assigned once in the
		/// constructor and then reused for each request of its kind, so all requests of one kind
		/// share one call object.
		/// </summary>
		public UpJsonCall<GetFriendsResult> getFriends;
		public UpJsonCall<GetBuddiesResult> getBuddies;
		public UpJsonCall<float> getStars;
		public UpJsonCall<int> getUnreadMessageCount;
		public UpJsonCall<GetMessagesResult> getMessages;
		public UpJsonCall<GetOutboxMessagesResult> getOutboxMessages;
		public UpJsonCall<VOMessage> getMessage;
		public UpJsonCall<CreateMessageResult> createMessage;
		public UpJsonCall<CreateMessageResult> createMultiMessage;
		public UpJsonCall<int> deleteMessage;
		public UpJsonCall<int[]> deleteMessages;
		public UpJsonCall<ValidateInviteResult> validateInvite;
		public UpJsonCall<bool> createInviteByUsername;
		public UpJsonCall<AcceptInviteResult> acceptInvite;
		public UpJsonCall<bool> declineInvite;
		public UpJsonCall<bool> removeFriend;
		public UpJsonCall<UpdateNoteResult> updateNote;
		public UpJsonCall<JobDoneResult> jobDone;
		public UpJsonCall<List<VOFriendStarLogEntry>> getFriendJobs;
		public UpJsonCall<GetFriendSuggestionsResult> getFriendSuggestions;

		#endregion

		public FriendsService(IRemoteServices remoting)
			: base(remoting, "Friends")
		{
			// The second argument is the server method name written into each message, so it must
			// match the server's spelling; each field here uses its own name as that string.
			getFriends = new UpJsonCall<GetFriendsResult>(this, "getFriends");
			getBuddies = new UpJsonCall<GetBuddiesResult>(this, "getBuddies");
			getStars = new UpJsonCall<float>(this, "getStars");
			getUnreadMessageCount = new UpJsonCall<int>(this, "getUnreadMessageCount");
			getMessages = new UpJsonCall<GetMessagesResult>(this, "getMessages");
			getOutboxMessages = new UpJsonCall<GetOutboxMessagesResult>(this, "getOutboxMessages");
			getMessage = new UpJsonCall<VOMessage>(this, "getMessage");
			createMessage = new UpJsonCall<CreateMessageResult>(this, "createMessage");
			createMultiMessage = new UpJsonCall<CreateMessageResult>(this, "createMultiMessage");
			deleteMessage = new UpJsonCall<int>(this, "deleteMessage");
			deleteMessages = new UpJsonCall<int[]>(this, "deleteMessages");
			validateInvite = new UpJsonCall<ValidateInviteResult>(this, "validateInvite");
			createInviteByUsername = new UpJsonCall<bool>(this, "createInviteByUsername");
			acceptInvite = new UpJsonCall<AcceptInviteResult>(this, "acceptInvite");
			declineInvite = new UpJsonCall<bool>(this, "declineInvite");
			removeFriend = new UpJsonCall<bool>(this, "removeFriend");
			updateNote = new UpJsonCall<UpdateNoteResult>(this, "updateNote");
			jobDone = new UpJsonCall<JobDoneResult>(this, "jobDone");
			getFriendJobs = new UpJsonCall<List<VOFriendStarLogEntry>>(this, "getFriendJobs");
			getFriendSuggestions = new UpJsonCall<GetFriendSuggestionsResult>(this, "getFriendSuggestions");
		}

		#region Public Methods

		/// <summary>
		/// Arguments travel by position: GetFriends(20, 40) queues the parameter list [20, 40],
		/// limit first.
		/// </summary>
		public void GetFriends(int limit, int offset)
		{
			Send(getFriends, limit, offset);
		}

		public void GetBuddies()
		{
			Send(getBuddies);
		}

		public void GetStars()
		{
			Send(getStars);
		}

		public void GetUnreadMessageCount()
		{
			Send(getUnreadMessageCount);
		}

		public void GetMessages(int count, int offset)
		{
			Send(getMessages, count, offset);
		}

		public void GetOutboxMessages(int count, int offset)
		{
			Send(getOutboxMessages, count, offset);
		}

		public void GetMessage(int messageId)
		{
			Send(getMessage, messageId);
		}

		/// <summary>
		/// Addresses one recipient by name, while CreateMultiMessage below addresses several by int
		/// id; both report the same result type.
		/// </summary>
		public void CreateMessage(string recipient, string subject, string content)
		{
			Send(createMessage, recipient, subject, content);
		}

		public void CreateMultiMessage(int[] recipients, string subject, string content)
		{
			Send(createMultiMessage, recipients, subject, content);
		}

		public void DeleteMessage(int messageId)
		{
			Send(deleteMessage, messageId);
		}

		public void DeleteMessages(int[] messageIds)
		{
			// An int[] cannot convert to object[], so params wraps messageIds as a single
			// parameter: DeleteMessages(new[] {4, 7}) sends one array argument, not two ints.
			Send(deleteMessages, messageIds);
		}

		public void ValidateInvite(string name)
		{
			Send(validateInvite, name);
		}

		public void CreateInviteByUsername(string name)
		{
			Send(createInviteByUsername, name);
		}

		public void AcceptInvite(int inviteId)
		{
			Send(acceptInvite, inviteId);
		}

		public void DeclineInvite(int inviteId)
		{
			Send(declineInvite, inviteId);
		}

		public void RemoveFriend(int id)
		{
			Send(removeFriend, id);
		}

		public void UpdateNote(int id, string note)
		{
			Send(updateNote, id, note);
		}

		/// <summary>
		/// Sends friendUserId before jobsDone; both are ints, so a swapped order would still
		/// compile and queue.
		/// </summary>
		public void JobDone(int friendUserId, int jobsDone)
		{
			Send(jobDone, friendUserId, jobsDone);
		}

		public void GetFriendJobs(int friendUserId)
		{
			Send(getFriendJobs, friendUserId);
		}

		public void GetFriendSuggestions()
		{
			Send(getFriendSuggestions);
		}

		#endregion

		#region Private

		/// <summary>
		/// Each request gets its own message, which is prepared before it is queued. With no
		/// arguments, as in GetStars, parameters is an empty array, not null.
		/// </summary>
		private void Send<T>(UpJsonCall<T> call, params object[] parameters)
		{
			var message = RemoteServices.CreateMessage();
			call.PrepareMessage(message, parameters);
			RemoteServices.QueueMessage(call, message);
		}

		#endregion
	}
}
