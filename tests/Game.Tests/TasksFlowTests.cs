/*
 * Runs tasks, story tasks, achievements, tutorial step actions and boosters through a started game
 * and its server. Each test raises statistics through IStatistics, then uses RunUntil to run
 * frames until the client or the server shows the result. Rewards are checked as changes to
 * user.Money measured from a value noted before the trigger. Message results are caught by
 * subscribing to the bus before the actions run.
 */
using System;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Achievements;
using GalsaNia.Quatatia.Modules.Booster;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.StoryTasks;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tutorial;
using GalsaNia.Quatatia.Park;
using GameHost;
using GameServerStub;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Tasks, story tasks, achievements, tutorial step actions and boosters, through the started game
/// and the server stand-in (its start data: data/tasks.json "new_player").
/// </summary>
public class TasksFlowTests : JobTest
{
	[Fact]
	public void MiniTaskFollowsTheFedAnimalsAndFinishesWithItsRewardAndTheNextTask()
	{
		// Money is read after the start, so the checks below measure only the task's reward.
		User user = StartGame("tasks-mini");
		int money = user.Money;

		// The game runs the tasks from its start: the feeding task counts the fed animals.
		Get<IStatistics>().IncrementStat("animals_fed", 4);
		// The condition is never true, so this just runs frames for half a second; four feedings
		// must not finish the task in that time.
		Player.RunUntil(() => false, 0.5f);
		Assert.Equal(money, user.Money);

		// A fifth feeding finishes the task. The server is then polled until it lists task 2, and
		// only then is the 100 reward checked.
		Get<IStatistics>().IncrementStat("animals_fed", 1);
		Assert.True(Player.RunUntil(() => _server.Invoke("Tasks", "getUserTasksAndProgress", user).Any(each => (int)each["TaskId"] == 2), 10));
		Assert.Equal(money + 100, user.Money);
		// The client's own list must swap to task 2, with task 1 gone.
		Assert.True(Player.RunUntil(() => Get<IMiniTaskManager>().UserTasks.Any(each => each.TaskId == 2) && Get<IMiniTaskManager>().UserTasks.All(each => each.TaskId != 1), 10));
	}

	[Fact]
	public void StoryTaskFinishesOnItsCounterAndGivesTheNextStoryTask()
	{
		User user = StartGame("tasks-story");
		var story = Get<IStoryTaskManager>();
		// Waits for story task 1 to reach the client before noting money, so the +50 below comes
		// only from finishing it.
		Assert.True(Player.RunUntil(() => story.Tasks.Any(each => each.TaskId == 1), 10));
		int money = user.Money;

		Get<IStatistics>().IncrementStat("animals_cleaned", 3);
		Assert.True(Player.RunUntil(() => story.Tasks.Any(each => each.TaskId == 2) && story.Tasks.All(each => each.TaskId != 1), 10));
		Assert.Equal(money + 50, user.Money);
	}

	[Fact]
	public void AchievementLevelIsReachedWhenItsCounterPassesTheTargetAndStoredOnTheServer()
	{
		User user = StartGame("tasks-achievement");
		var achievements = Get<IAchievementManager>();
		Assert.True(Player.RunUntil(() => achievements.Achievements.Any(), 10));

		// Nine feedings leave level 0 and the tenth reaches level 1. GetLevel is read without
		// waiting, so the level changes at the moment the stat is raised.
		Get<IStatistics>().IncrementStat("animals_fed", 9);
		Assert.Equal(0, achievements.GetLevel(2));
		Get<IStatistics>().IncrementStat("animals_fed", 1);
		Assert.Equal(1, achievements.GetLevel(2));
		// A missing "2" key casts to a null int?, so the condition stays false until the server
		// has stored the level.
		Assert.True(Player.RunUntil(() => (int?)_server.Invoke("Achievements", "getUserAchievements", user)["2"] == 1, 10));
	}

	[Fact]
	public void TutorialStepActionsFocusTheEntityOpenTheShopAndTheTask()
	{
		StartGame("tasks-tutorial");
		var bus = Get<IMessageBus>();
		FocusMessage focus = null;
		Navigate navigate = null;
		MiniTaskTutorialMessage openTask = null;
		bus.Subscribe<FocusMessage>(message => focus = message);
		bus.Subscribe<Navigate>(message => navigate = message);
		bus.Subscribe<MiniTaskTutorialMessage>(message => openTask = message);
		// Picks an entity with a renderer and a position that is not on the ground layer, so the
		// focus action has a sprite name it can find.
		var entity = Get<IInstanceManager>().Own.EntityManager.GetEntities().First(each => each.Renderer != null && each.Spatial != null && each.Renderer.Layer != GalsaNia.Core.Game.Entities.EntityManager.GroundLayer);

		// Each action reports itself by publishing a message; the subscribers above keep the last
		// one of each type.
		new TutorialStepAction(bus) { Name = TutorialStepAction.ACTION_TYPE_FOCUS_GAME_ENTITY, Value = entity.Renderer.SpriteName }.execute();
		new TutorialStepAction(bus) { Name = TutorialStepAction.ACTION_TYPE_OPEN_WINDOW, Value = "ShopWindow/1/3" }.execute();
		new TutorialStepAction(bus) { Name = TutorialStepAction.ACTION_TYPE_OPEN_MINITASK, Value = "56" }.execute();

		Assert.Equal(entity.Spatial.Cell, focus.Cell);
		Assert.Equal(typeof(ShopWindow), navigate.ScreenType);
		Assert.Equal(CardType.Animal, ((ShopWindowAction)navigate.WindowAction).Filter.CardType);
		Assert.Equal("56", openTask.TaskId);
	}

	[Fact]
	public void BoosterCountFollowsTheServer()
	{
		StartGame("tasks-booster");
		var boosters = Get<IBoosterManager>();
		int changed = -1;
		Get<IMessageBus>().Subscribe<BoosterCountChangedMessage>(message => changed = message.Count);
		// Replaces the server's handler so the count is 3 whatever the player holds.
		_server.Register("Booster", "getBoosterCount", call => new JObject { ["Count"] = 3 });

		boosters.GetBoosterCount();
		Assert.True(Player.RunUntil(() => boosters.Count == 3, 10));
		// The change message must carry the same count that the manager now holds.
		Assert.Equal(3, changed);
	}
}
