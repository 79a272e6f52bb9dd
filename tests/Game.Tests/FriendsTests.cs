using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using Xunit;

public class FriendsTests
{
	private class Parks : IInstanceManager
	{
		public Instance Own => null;
		public Instance Friend => null;
		public Instance Current => null;
		public IEnumerable<Instance> Instances => new Instance[0];
		public bool IsOwn => true;
		public bool Switching => false;
		public bool IsInitialized => true;
		public void Initialize() { }
		public void DeInitialize() { }
		public Instance GetInstanceByGameEntity(GameEntity owner) => null;
	}

	[Fact]
	public void VisitOpensTheFriendsParkCountsJobsFromTodaysAndReturns()
	{
		var bus = new MessageBus();
		var switched = new List<int>();
		bus.Subscribe<SwitchToFriendParkMessage>(m => switched.Add(m.ParkId));
		// The instance manager runs the callback once the own park is shown again.
		bus.Subscribe<SwitchToOwnParkMessage>(m => m.Callback());
		var friend = new VOFriend { Id = 7, UserId = 2, JobsDone = 3, JobsOpen = 7 };
		var visit = new FriendParkVisit(friend, bus, new Parks());
		var jobs = new List<int>();
		IFriendsUiSubject returned = null;
		visit.OnJobDone += s => jobs.Add(s.JobsDone);
		visit.OnReturn += s => returned = s;

		visit.Execute();
		visit.JobDone();
		visit.JobDone();
		visit.GoBack();

		Assert.Equal(new[] { 2 }, switched);
		Assert.Equal(new[] { 4, 5 }, jobs);
		Assert.Same(visit, returned);
		Assert.Same(friend, returned.Friend);
	}
}
