using System;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Friends
{
	/// <summary>
	/// One visit of a friend's park: switches to the friend's park, counts the friend jobs the
	/// player does there (starting from the count the server reported for today) and switches back.
	/// </summary>
	public class FriendParkVisit : IFriendsUiSubject
	{
		#region Constants

		/// <summary>
		/// Seconds after the return before the friends window opens again.
		/// </summary>
		private const float FRIENDS_WINDOW_DELAY = 1f;

		#endregion

		#region Private Members

		private readonly IMessageBus _bus;
		private readonly IInstanceManager _instanceManager;

		#endregion

		#region Events

		public event Action<IFriendsUiSubject> OnReturn;

		public event Action<IFriendsUiSubject> OnJobDone;

		#endregion

		public FriendParkVisit(IFriend friend, IMessageBus bus, IInstanceManager instanceManager)
		{
			Friend = friend;
			JobsDone = friend.JobsDone;
			_bus = bus;
			_instanceManager = instanceManager;
		}

		#region IFriendsUiSubject

		public IFriend Friend { get; private set; }

		public int JobsDone { get; private set; }

		public void JobDone()
		{
			JobsDone++;
			if (OnJobDone != null)
			{
				OnJobDone(this);
			}
		}

		public void GoBack()
		{
			// A return while the friend park is still loading is dropped by the instance manager.
			if (_instanceManager.Switching)
			{
				return;
			}
			_bus.Publish(new SwitchToOwnParkMessage(this, Returned, FRIENDS_WINDOW_DELAY));
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Shows the friend's park (its id is the friend's user id).
		/// </summary>
		public void Execute()
		{
			_bus.Publish(new SwitchToFriendParkMessage(this, Friend.UserId, null));
		}

		/// <summary>
		/// Takes the job count the server confirmed.
		/// </summary>
		public void UpdateJobs(int jobsDone)
		{
			JobsDone = jobsDone;
		}

		#endregion

		#region Private

		private void Returned()
		{
			if (OnReturn != null)
			{
				OnReturn(this);
			}
		}

		#endregion
	}
}
