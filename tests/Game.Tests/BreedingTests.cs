using System.Linq;
using GameServerStub;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Breeding jobs through the started game and the server stand-in: the breeding task (window,
/// view models, popups), breeding slots, employees and card parts.
/// </summary>
public class BreedingTests : JobTest
{
	/// <summary>
	/// Job 22: choose a task in the window, restart it (paid confirmation), have its animals, see
	/// it done, change the reward (paid) and collect it.
	/// </summary>
	[Fact]
	public void BreedingTaskRunsFromChoiceToCollectedReward()
	{
		// The task needs breeding_task_min_level 8.
		_server.State.UserOfDevice("breed-task").Xp = _server.State.LevelXp[7];
		User user = StartGame("breed-task");
		var manager = Get<BreedingTaskManager>();
		Player.Execute("click UIRoot/HUD/ScrollButtons/BreedingTaskButton");
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("BreedingTaskWindow/ChooseTask"), 5));

		Player.Execute("send Navigator/BreedingTaskWindow/ChooseTask OnClick2");
		Assert.True(Player.RunUntil(() => manager.CurrentTaskState == BreedingTaskManager.BreedingTaskState.CurrentTask, 5));
		int premium = user.Premium;
		Player.Execute("send Navigator/BreedingTaskWindow/CurrentTask OnClickChange");
		Player.RunUntil(() => Player.Execute("tree").Contains("StandardNotification/ButtonContainer/Button0"), 2);
		Player.Execute("click PopupManager/StandardNotification/ButtonContainer/Button0");
		Assert.True(Player.RunUntil(() => manager.CurrentTask.RestartCounter == 1, 5));
		Assert.Equal(premium - 5, user.Premium);

		// Two lions and a zebra join the park; the reopened window finds the task done.
		foreach (int animal in new[] { 1, 1, 2 })
		{
			user.Objects["animals"].Add(new JObject { ["id"] = _server.State.NewId(), ["animal_id"] = animal });
		}
		Player.Execute("send Navigator/BreedingTaskWindow OnCloseClicked");
		Player.Execute("click UIRoot/HUD/ScrollButtons/BreedingTaskButton");
		Assert.True(Player.RunUntil(() => manager.CurrentTaskState == BreedingTaskManager.BreedingTaskState.TaskSuccessful, 5));
		Assert.Equal(601, manager.CurrentTask.SuccessCardId);

		Player.Execute("send Navigator/BreedingTaskWindow/TaskSuccessful OnChangeReward");
		Player.RunUntil(() => Player.Execute("tree").Contains("PopupManager/ChangeRewardNotification"), 2);
		Player.Execute("send PopupManager/ChangeRewardNotification OnClick2");
		Player.Execute("send PopupManager/ChangeRewardNotification OnClickOkay");
		Assert.True(Player.RunUntil(() => manager.CurrentTask.SuccessCardId == 602, 5));
		Assert.Equal(premium - 5 - 4, user.Premium);

		int xp = user.Xp, parts = _server.State.CountOf(user, 602);
		Player.Execute("send Navigator/BreedingTaskWindow/TaskSuccessful OnOkay");
		Assert.True(Player.RunUntil(() => _server.State.CountOf(user, 602) == parts + 1, 5));
		Assert.Equal(xp + 120, user.Xp);
		Assert.Equal(BreedingTaskManager.BreedingTaskState.ChooseTask, manager.CurrentTaskState);
	}
}
