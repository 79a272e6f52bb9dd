/*
 * Checks task progress with a hand-built bus. A handler registered through a bus message lets
 * TaskFactory create "feed" tasks that follow the animals_fed statistic. A CountingTask reads its
 * progress from an ITaskProgress counter. Progress is capped at the target.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Statistics.Messages;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Messages;
using GalsaNia.Quatatia.Modules.Tasks.Progress;
using GalsaNia.Quatatia.Modules.Tasks.Trigger;
using Xunit;

public class TasksTests
{
	/// <summary>A job's task handler: "feed" tasks count the animals_fed counter's rises.</summary>
	private class FeedHandler : ITaskHandler
	{
		private readonly IMessageBus _bus;
		public FeedHandler(IMessageBus bus) { _bus = bus; }

		public ITask CreateTask(string taskType, string[] param, float startCount, float startProgress, float target)
		{
			// Returning null for any other type is why the factory gives null for
			// "build:Animal:1".
			if (taskType != "feed") return null;
			// Arguments are target, start count and start progress, so the factory call below
			// gives target 5 and start progress 1.
			ITask task = new Task(target, startCount, startProgress);
			task.AddTrigger(new StatisticChangedTrigger(_bus, "animals_fed"));
			return task;
		}

		public ITaskAction CreateTaskAction(string taskType, string[] param) { return null; }

		public void CreateImageProvider(ITask iTask, string taskType, string[] param) { }
	}

	private class Counter : ITaskProgress
	{
		public float Value;
		public float GetCount() { return Value; }
	}

	[Fact]
	public void TaskFromRegisteredHandlerFollowsItsCounterAndStopsAtTarget()
	{
		var bus = new MessageBus();
		var factory = new TaskFactory(bus);
		bus.Publish(new RegisterTaskHandlerMessage(new FeedHandler(bus)));
		ITask task = factory.CreateTask("feed", 0f, 1f, 5f);
		int changes = 0;
		task.Changed += t => changes++;

		bus.Publish(new StatisticChangedMessage(this, "animals_fed", 0f, 2f));
		bus.Publish(new StatisticChangedMessage(this, "plants_watered", 0f, 7f));
		// Start progress 1 plus the rise from 0 to 2 gives 3. The plants_watered message is
		// ignored because the trigger follows only animals_fed.
		Assert.Equal(3f, task.Progress);
		Assert.False(task.IsFinished);

		// A rise of 7 would give 10, but progress is capped at the target of 5. Changed has fired
		// once per animals_fed message, so twice.
		bus.Publish(new StatisticChangedMessage(this, "animals_fed", 2f, 9f));
		Assert.Equal(5f, task.Progress);
		Assert.True(task.IsFinished);
		Assert.Equal(2, changes);
		Assert.Null(factory.CreateTask("build:Animal:1", 0f, 0f, 1f));
	}

	[Fact]
	public void CountingTaskCountsTheRiseSinceItWasGivenAndNeverFalls()
	{
		var bus = new MessageBus();
		var counter = new Counter { Value = 12f };
		// With target 10 and start count 10, a counter at 12 gives progress 12 − 10 = 2 at once.
		var task = new CountingTask(10f, 10f, 0f, counter);
		task.AddTrigger(new StatisticChangedTrigger(bus, "visitors"));
		Assert.Equal(2f, task.Progress);

		// The counter falls to 11, but progress stays at 2 rather than dropping to 1.
		counter.Value = 11f;
		bus.Publish(new StatisticChangedMessage(this, "visitors", 12f, 11f));
		Assert.Equal(2f, task.Progress);

		// 30 − 10 = 20 is capped at the target of 10, which finishes the task.
		counter.Value = 30f;
		bus.Publish(new StatisticChangedMessage(this, "visitors", 11f, 30f));
		Assert.True(task.IsFinished);
		Assert.Equal(10f, task.Progress);
	}
}
