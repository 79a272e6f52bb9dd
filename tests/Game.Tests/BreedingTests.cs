using System.Linq;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Breeding;
using GalsaNia.Quatatia.Modules.Breeding.Scripts;
using GalsaNia.Quatatia.Modules.CardParts;
using GalsaNia.Quatatia.Modules.CardParts.Messages;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Employees;
using GalsaNia.Quatatia.Modules.Employees.Payment;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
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
	/// Choose a task in the window, restart it (paid confirmation), have its animals, see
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
		Assert.True(Player.RunUntil(() => Shows(popup => popup.GetData().Title == Loca.Get("notification_reset_breeding_task_title")), 5));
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
		Assert.True(Player.RunUntil(() => Shows(popup => popup is ChangeRewardNotification), 5));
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

	/// <summary>
	/// The breed button of an animal's context menu opens the breeding window for the
	/// animal's enclosure; the breeding slots come with the start data.
	/// </summary>
	[Fact]
	public void BreedButtonOpensTheBreedingWindowOfTheEnclosure()
	{
		StartGame("breed-enclosure");
		Navigate shown = null;
		Get<IMessageBus>().Subscribe<Navigate>(message => shown = message);
		GameEntity zebra = Get<IInstanceManager>().Own.EntityManager.GetEntities().First(each => each.HasModule<AnimalDataProvider>());
		var animal = zebra.GetModule<AnimalDataProvider>();

		animal.GetSpecialButton().OnClick(null);
		Player.Frame();

		Assert.IsType<BreedingWindow>(Navigator.Instance.CurrentWindow);
		Assert.Same(animal.EnclosureEntity, ((BreedingWindowAction)shown.WindowAction).Enclosure);
		Assert.Equal(new[] { false, true }, Get<IBreedingManager>().Slots.Select(each => each.Locked));
	}

	/// <summary>
	/// An animal that a running breeding needs stays in the park when its menu's remove is chosen.
	/// </summary>
	[Fact]
	public void AnimalNeededForARunningBreedingIsNotRemoved()
	{
		User user = StartGame("breed-enclosure");
		GameEntity zebra = Get<IInstanceManager>().Own.EntityManager.GetEntities().First(each => each.HasModule<AnimalDataProvider>());
		new VOBreeding { Enclosure = zebra.GetModule<AnimalDataProvider>().EnclosureEntity };
		int animals = user.Objects["animals"].Count();

		Galsania.Quatatia.Input.Scripts.ContextMenuBase.Instance.Show(zebra, zebra.Spatial.Cell);
		var remove = Galsania.Quatatia.Input.Scripts.ContextMenuBase.Instance.Buttons.Single(each => each.Config != null && each.Config.SpriteName == "zurückinskartenlager_n");
		Player.Execute("click UIRoot/ContextMenu/" + remove.name);
		if (PopupManager.Instance.CurrentPopup != null)
		{
			Player.Execute("click PopupManager/StandardNotification/ButtonContainer/Button0");
		}
		Player.RunUntil(() => false, 1);

		Assert.True(zebra.IsInPark);
		Assert.Equal(animals, user.Objects["animals"].Count());
	}

	/// <summary>
	/// A locked employee slot is bought for its price (from its level on), then an employee
	/// is hired into a free slot; the manager takes over the changed slots.
	/// </summary>
	[Fact]
	public void EmployeeSlotIsBoughtAndAnEmployeeHired()
	{
		_server.State.UserOfDevice("breed-employees").Xp = _server.State.LevelXp[1];
		User user = StartGame("breed-employees");
		var employees = Get<IEmployeeManager>();
		var payment = Get<IPaymentManager>();
		var service = Get<EmployeePaymentService>();
		IEmployeeSlot locked = employees.GetEmployeeSlots().Single(each => each.Locked);
		int premium = user.Premium, money = user.Money;

		payment.ExecuteRequest(new BuyEmployeeSlotRequest(locked, service));
		Assert.True(Player.RunUntil(() => !locked.Locked, 5));
		Assert.Equal(premium - 25, user.Premium);

		IEmployee keeper = employees.GetEmployees().First(each => each.Type == "care");
		IEmployeeSlot free = employees.GetEmployeeSlots().First();
		payment.ExecuteRequest(new BuyEmployeeRequest(free, keeper, service, Get<ICardManager>()));
		Assert.True(Player.RunUntil(() => free.Employee == keeper, 5));
		Assert.Equal(money - 2000, user.Money);
		Assert.Equal(money - 2000, Get<IBalanceProvider>().Balance.GetBalance(Currency.Default));
		Assert.Equal(keeper.Id, (int)_server.Invoke("Employees", "getEmployeeSlots", user)[0]["employee_id"]);
	}

	/// <summary>
	/// Through the parts overview of the trade window: the missing parts of a set are
	/// bought, the full set is redeemed for its card, and parts are thrown away.
	/// </summary>
	[Fact]
	public void CardPartsAreCompletedRedeemedAndTrashed()
	{
		const string Overview = "Navigator/TradeWindow/PartsOverview/";
		User seeded = _server.State.UserOfDevice("breed-parts");
		_server.State.AddCards(seeded, 601, 3);
		_server.State.AddCards(seeded, 602, 1);
		User user = StartGame("breed-parts");
		var cards = Get<ICardManager>();
		ICard lionParts = cards.GetCard(601);
		int premium = user.Premium, lions = cards.GetCard(101).Count;
		Player.Execute("send UIRoot/HUD/MenuButtons OpenTradeWindow");
		// Every rarity shows at first: the lion parts (common) and a rhino part (rare).
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains(Overview + "ContentGrid/ViewModelPrefab(Clone)/Count [Transform, UILabel text=\"3x\"]")
			&& Player.Execute("tree").Contains(Overview + "ContentGrid/ViewModelPrefab(Clone)#1/Count [Transform, UILabel text=\"1x\"]"), 5));

		Player.Execute("click " + Overview + "ContentGrid/ViewModelPrefab(Clone)");
		Player.Execute("click " + Overview + "CompleteButton");
		Assert.True(Player.RunUntil(() => Shows<CompleteCardNotification>(), 5));
		Player.Execute("click PopupManager/CompleteCardNotification/ButtonContainer/Button0");
		Assert.True(Player.RunUntil(() => lionParts.Count == 4 && Player.Execute("tree").Contains("ViewModelPrefab(Clone)/Count [Transform, UILabel text=\"4x\"]"), 5));
		Assert.Equal(premium - 5, user.Premium);

		Player.Execute("click " + Overview + "ContentGrid/ViewModelPrefab(Clone)");
		Player.Execute("click " + Overview + "RedeemButton");
		Assert.True(Player.RunUntil(() => cards.GetCard(101).Count == lions + 1, 5));
		Assert.Equal(0, lionParts.Count);
		Assert.Equal(lions + 1, _server.State.CountOf(user, 101));

		_server.State.AddCards(user, 601, 2);
		Get<ICardPartManager>().RetrieveCardParts();
		Assert.True(Player.RunUntil(() => lionParts.Count == 2, 5));
		Player.Execute("send " + Overview.TrimEnd('/') + " ShowAllCardParts");
		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("ViewModelPrefab(Clone)/Count [Transform, UILabel text=\"2x\"]"), 5));
		Player.Execute("click " + Overview + "ContentGrid/ViewModelPrefab(Clone)");
		Player.Execute("click " + Overview + "DeleteButton");
		Player.Execute("click PopupManager/StandardNotification/ButtonContainer/Button0");
		Assert.True(Player.RunUntil(() => lionParts.Count == 0, 5));
		Assert.Equal(0, _server.State.CountOf(user, 601));
	}
}
