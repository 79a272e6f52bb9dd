/*
 * Checks that the Initializer starts services by priority phase rather than registration order,
 * holds a service until its dependency reports done, and sends AllInitializedMessage once all are
 * done. It also checks that a deinit drops the subscriptions a service made, so a second start
 * begins fresh.
 */
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using Xunit;

public class InitializerTests
{
	private class Ping : MessageBase { public Ping(object sender) : base(sender) { } }

	private class Service : InitializableService
	{
		private readonly InitPriority _priority;
		private readonly List<string> _log;
		public IInitializable DependsOn;
		/// <summary>
		/// False leaves the service unfinished after InitializeSelf until ReportDone sets
		/// IsInitializedSelf.
		/// </summary>
		public bool DoneAtOnce = true;

		public Service(IMessageBus bus, InitPriority priority, List<string> log) : base(bus) { _priority = priority; _log = log; }
		public override InitPriority Priority { get { return _priority; } }
		protected override IEnumerable<IInitializable> Dependencies { get { return DependsOn == null ? new IInitializable[0] : new[] { DependsOn }; } }
		protected override void InitializeSelf()
		{
			_log.Add("init " + _priority);
			// The subscription is registered for cleanup, so a deinit ends it; the restart test
			// relies on this to see one message, not two.
			AddSubscribtionForCleanup(_bus.Subscribe<Ping>(m => _log.Add("message")));
			IsInitializedSelf = DoneAtOnce;
		}
		protected override void DeInitializeSelf() { _log.Add("deinit " + _priority); }
		public void ReportDone() { IsInitializedSelf = true; }
	}

	[Fact]
	public void RunsByPhaseWaitsForDependenciesAndReportsAllDone()
	{
		var bus = new MessageBus();
		var log = new List<string>();
		int allDone = 0;
		bus.Subscribe<AllInitializedMessage>(m => allDone++);
		var initializer = new Initializer(bus);
		var updater = new Updater();
		initializer.SetUpdater(updater);
		var late = new Service(bus, InitPriority.Default, log);
		var slow = new Service(bus, InitPriority.Game, log) { DoneAtOnce = false };
		late.DependsOn = slow;
		var first = new Service(bus, InitPriority.System, log);
		initializer.RegisterInitializable(late, 0);
		initializer.RegisterInitializable(slow, 0);
		// The services are registered in the reverse of phase order, so the order in the log can
		// only come from the priorities.
		initializer.RegisterInitializable(first, 0);

		initializer.InitializeAll();
		updater.Update(0.1f);
		// late (Default) is held back because its dependency slow has not reported done.
		Assert.Equal(new[] { "init System", "init Game" }, log);
		Assert.Equal(0, allDone);

		slow.ReportDone();
		updater.Update(0.1f);
		updater.Update(0.1f);
		Assert.Equal(new[] { "init System", "init Game", "init Default" }, log);
		Assert.Equal(1, allDone);
	}

	[Fact]
	public void DeInitializeEndsCleanupSubscriptionsAndAllowsRestart()
	{
		var bus = new MessageBus();
		var log = new List<string>();
		var initializer = new Initializer(bus);
		var service = new Service(bus, InitPriority.Game, log);
		initializer.RegisterInitializable(service, 0);
		initializer.InitializeAll();
		initializer.TimedUpdate(0.1f);

		bus.Publish(new DeInitializeApplicationMessage(this));
		Assert.False(service.IsInitialized);
		initializer.InitializeAll();
		initializer.TimedUpdate(0.1f);
		// Clears the init and deinit entries so that only the output of the Ping handlers is
		// checked.
		log.Clear();
		bus.Publish(new Ping(this));

		Assert.Equal(new[] { "message" }, log);
		Assert.True(service.IsInitialized);
	}
}
