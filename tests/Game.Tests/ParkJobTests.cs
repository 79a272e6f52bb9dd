/*
 * Each test starts the game for its own device name, often after seeding that device's user in
 * _server.State so the game loads the seeded data. It then acts through input modes, context
 * menus, button configs or Player commands, and checks both sides: _server.State for what was
 * saved, and the game's providers for what the client shows. Player.RunUntil steps frames until a
 * condition holds or the given seconds pass, so every check on a server answer is wrapped in it.
 * Some tests end and restart the game to prove a change was stored.
 */
using System.Linq;
using Galsania.Quatatia.Input.Scripts;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Cards.Payment;
using GalsaNia.Quatatia.Modules.Agents;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Visitors;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User;
using GameServerStub;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The park's jobs through the game's own classes and the server stand-in: placing and moving
	/// through executeBatch, entrance money, animal care, watering, landmarks, NPCs, expansion.
	/// </summary>
	public class ParkJobTests : JobTest
	{
		/// <summary>
		/// Returns the first own-park entity of the given type whose ParkObjectDataProvider id
		/// matches, or null when none does.
		/// </summary>
		private static GameEntity Find(GameEntityType type, int id)
		{
			return Get<IInstanceManager>().Own.EntityManager.GetEntitiesOfType(type)
				.FirstOrDefault(each => each.GetModule<ParkObjectDataProvider>().Id == id);
		}

		[Fact]
		public void AnimalBoughtAndPlacedFromTheShopStandsInTheParkAfterARestart()
		{
			User user = StartGame("park-animal");
			var cards = Get<ICardManager>();
			// Taken before buying, so the purchase shows as held + 1 and the placement as a fall
			// back to held.
			int held = _server.State.CountOf(user, 101);
			Get<IPaymentManager>().ExecuteRequest(new BuyCardRequest(cards.GetCard(101), 1, Get<CardPaymentService>()));
			Assert.True(Player.RunUntil(() => _server.State.CountOf(user, 101) == held + 1, 10));

			var placement = new CardPlacementInputmode(cards.GetCard(101), Get<IFactoryManager>(), false, false, true);
			Get<IInputManager>().StartInputMode(placement);
			// The tap drops the card at cell (62, 62); the wait below treats a nonzero Id as the
			// sign that the placement was saved.
			Player.Execute("tap 62 62");
			var animal = placement.Entity.GetModule<AnimalDataProvider>();
			Assert.True(Player.RunUntil(() => animal.Id != 0, 10));
			// Placing uses up the bought card, so the server count is back at held.
			Assert.Equal(held, _server.State.CountOf(user, 101));

			// Ending and restarting reloads the park from the saved state, so the checks below
			// prove the animal, its cell and its enclosure were stored.
			EndGame();
			StartGame("park-animal");
			GameEntity loaded = Find(GameEntityTypeZoo.ANIMALS, animal.Id);
			Assert.NotNull(loaded);
			Assert.Equal(Cell.GetCell(62, 62), loaded.Spatial.Cell);
			Assert.NotNull(loaded.GetModule<AnimalDataProvider>().EnclosureEntity);
		}

		[Fact]
		public void AnimalOffAnEnclosureCannotBeDroppedAndARefusedPlacementLeavesThePark()
		{
			StartGame("park-refused");
			// From here on, executeBatch answers each entry of the batch in param 0 with success
			// false, echoing its action and the batch id from param 2, so any placement the client
			// sends is refused.
			_server.Register("park", "executeBatch", call => new JObject
			{
				["batch_id"] = call.Param(2),
				["batch"] = new JArray(((JArray)call.Param(0)).Select(entry => new JObject { ["action"] = entry["action"], ["success"] = false })),
			});
			var placement = new CardPlacementInputmode(Get<ICardManager>().GetCard(101), Get<IFactoryManager>(), false, false, true);
			var inputs = Get<IInputManager>();
			inputs.StartInputMode(placement);
			var park = Get<IInstanceManager>().Own.EntityManager;

			// Cell (80, 80) is refused locally and Drop returns false; (63, 63) is accepted by the
			// client, and only the server's refusal then ends the input mode and takes the entity
			// out of the park.
			Assert.False(placement.Drop(Cell.GetCell(80, 80)));
			Assert.True(placement.Drop(Cell.GetCell(63, 63)));
			Assert.True(Player.RunUntil(() => inputs.CurrentMode == null, 10));
			Assert.DoesNotContain(placement.Entity, park.GetEntities());
		}

		[Fact]
		public void EntranceMoneyIsCollectedIntoTheBalance()
		{
			User user = _server.State.UserOfDevice("park-money");
			// Set back one hour before the game starts, so the entrance has money waiting; the
			// expected gain below is 15 * 60 = 900.
			user.ParkMoneySince = State.Now - 3600;
			StartGame("park-money");
			int money = user.Money;
			var entrance = Get<IInstanceManager>().Own.EntityManager.GetEntities()
				.Select(each => each.GetModule<ParkEntranceModule>()).Single(each => each != null);

			var collect = entrance.GetButtonConfig().Single();
			Assert.True(collect.Enabled);
			collect.OnClick(null);

			var balance = Get<IBalanceProvider>();
			// Waits for both sides: the server's money has risen and the client balance shows the
			// same amount.
			Assert.True(Player.RunUntil(() => user.Money > money && balance.Balance.GetBalance(Currency.Default) == user.Money, 10));
			Assert.Equal(money + 15 * 60, user.Money);
		}

		[Fact]
		public void SimulationTicksBringVisitorsOntoThePaths()
		{
			StartGame("park-visitors");
			// Both counters are fed by message bus subscriptions for the whole wait below.
			int simTicks = 0, gameTicks = 0;
			Get<IMessageBus>().Subscribe<SimTickMessage>(message => simTicks++);
			Get<IMessageBus>().Subscribe<GameTickMessage>(message => gameTicks++);
			var visitors = Get<VisitorManager>();

			Assert.True(Player.RunUntil(() => visitors.VisitorCount > 0, 20));
			// Within the wait exactly one simulation tick fires, while at least one game tick
			// fires.
			Assert.Equal(1, simTicks);
			Assert.True(gameTicks > 0);
			var own = Get<IInstanceManager>().Own;
			// Every entity with an AgentModule must stand on a cell from which the path network
			// offers a next cell.
			Assert.All(own.EntityManager.GetEntities().Where(each => each.HasModule<AgentModule>()),
				each => Assert.NotEmpty(own.PathNetwork.GetNextCells(each.Spatial.Cell)));
		}

		[Fact]
		public void TapOnAPopupsOverlayDoesNotReachThePark()
		{
			User user = _server.State.UserOfDevice("park-covered");
			// The device's single seeded animal; its cell_x and cell_y give the tap target.
			JObject zebra = user.Objects["animals"].Single();
			StartGame("park-covered");
			string tap = "tap " + zebra["cell_x"] + " " + zebra["cell_y"];

			// The quit question covers the park: the tap on the zebra opens no menu until it is answered.
			Player.Execute("key Escape");
			// The tap comes only once the popup is open, so it meets the overlay.
			Assert.True(Player.RunUntil(() => PopupManager.Instance.CurrentPopup != null, 5));
			Player.Execute(tap);
			Player.Frame();
			// One frame lets the tap be handled; the context menu stays hidden.
			Assert.False(ContextMenuBase.Instance.gameObject.activeSelf);
			// Button1 closes the question without quitting, after which the same tap opens the
			// menu.
			Player.Execute("click PopupManager/StandardNotification/ButtonContainer/Button1");
			Assert.True(Player.RunUntil(() => PopupManager.Instance.CurrentPopup == null, 5));
			Player.Execute(tap);
			Player.Frame();
			Assert.True(ContextMenuBase.Instance.gameObject.activeSelf);
		}

		[Fact]
		public void HungryAnimalIsFedAndGivesXp()
		{
			User user = _server.State.UserOfDevice("park-feed");
			JObject zebra = user.Objects["animals"].Single();
			// Lowered before StartGame, so the animal loads hungry and its feed button is enabled.
			zebra["current_food"] = 10.0;
			StartGame("park-feed");
			int xp = user.Xp;
			var animal = Find(GameEntityTypeZoo.ANIMALS, (int)zebra["id"]).GetModule<AnimalDataProvider>();

			Player.Execute("tap " + animal.Owner.Spatial.Cell.X + " " + animal.Owner.Spatial.Cell.Y);
			Player.Frame();
			// The feed button is found by its sprite name and clicked by its GameObject name under
			// the context menu.
			var feed = ContextMenuBase.Instance.Buttons.Single(each => each.Config != null && each.Config.SpriteName == "füttern_n");
			Assert.True(feed.Config.Enabled);
			Player.Execute("click UIRoot/ContextMenu/" + feed.name);
			// Checked right after the click with no wait: the need already counts as handled on
			// the client before the server answers.
			Assert.False(animal.MayHandleNeed(AnimalDataProvider.NEED_FOOD));

			var level = Get<IUserLevelProvider>().Level;
			// The server's XP must rise and the client's level must show the same value; the
			// server then holds the food at 100.
			Assert.True(Player.RunUntil(() => user.Xp > xp && level.Xp == user.Xp, 10));
			Assert.Equal(100.0, (double)zebra["current_food"]);
		}

		/// <summary>
		/// On a device whose culture writes decimals with a comma, the animals' needs read as sent.
		/// </summary>
		[Fact]
		public void NeedsReadTheSameOnACommaDecimalDevice()
		{
			// The culture is saved and put back in finally, so later tests run under it even if an
			// assert fails.
			var culture = System.Globalization.CultureInfo.CurrentCulture;
			System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
			try
			{
				User user = StartGame("park-feed");
				var animal = Find(GameEntityTypeZoo.ANIMALS, (int)user.Objects["animals"].Single()["id"]).GetModule<AnimalDataProvider>();
				// The value must come through as 0.4f under de-DE, where a comma is the decimal
				// separator.
				Assert.Equal(0.4f, animal.Template.need_food);
			}
			finally
			{
				System.Globalization.CultureInfo.CurrentCulture = culture;
			}
		}

		[Fact]
		public void DryPlantShowsItsPinAndATapOnThePinWatersItForXp()
		{
			User user = _server.State.UserOfDevice("park-water");
			JObject oak = user.Objects["decorations"].Single();
			// Dried out before the start, so the plant's pin shows the water sprite.
			oak["current_water"] = 0.0;
			StartGame("park-water");
			int xp = user.Xp;
			// The pin's renderer is found by its scene path; its sprite is null while no pin
			// shows.
			var pin = GameObject.Find("Park/EntityRenderComponent/deco.decoration/PinBase/PinIcon").GetComponent<SpriteRenderer>();
			Assert.True(Player.RunUntil(() => pin.sprite != null && pin.sprite.name == "water", 10));

			// The pin floats two cells up-left of the plant, as the park camera sees it.
			Player.Execute("tap " + ((int)oak["cell_x"] - 2) + " " + ((int)oak["cell_y"] - 2));
			Player.Frame();
			Assert.Null(pin.sprite);

			var level = Get<IUserLevelProvider>().Level;
			Assert.True(Player.RunUntil(() => user.Xp > xp && level.Xp == user.Xp, 10));
			Assert.Equal(100.0, (double)oak["current_water"]);
		}

		[Fact]
		public void LandmarkRewardIsCollectedAndTheEmptyLandmarkRecharged()
		{
			User user = _server.State.UserOfDevice("park-landmark");
			// A landmark seeded with one charge and _reward_at 0, so its reward is due at start;
			// Find looks it up by id 90.
			var fountain = new JObject { ["id"] = 90, ["_card"] = 401, ["landmark_id"] = 1, ["park_id"] = user.Id, ["cell_x"] = 80, ["cell_y"] = 60,
				["flipped"] = false, ["charges_left"] = 1, ["reward_duration"] = 3600, ["_reward_at"] = 0L };
			user.Objects["landmarks"].Add(fountain);
			StartGame("park-landmark");
			int money = user.Money, premium = user.Premium;
			var balance = Get<IBalanceProvider>();
			var landmark = Find(GameEntityTypeZoo.LANDMARK, 90).GetModule<LandmarkDataProvider>();

			// The first button config collects the reward and the last one recharges; after
			// collecting, the first one is disabled.
			var reward = landmark.GetButtonConfig().First();
			Assert.True(reward.Enabled);
			reward.OnClick(null);
			Assert.True(Player.RunUntil(() => user.Money == money + 150 && balance.Balance.GetBalance(Currency.Default) == user.Money, 10));
			Assert.False(landmark.GetButtonConfig().First().Enabled);

			ShowPopupMessage popup = null;
			// Subscribed before the recharge click, because that click publishes the confirm popup
			// read straight after.
			Get<IMessageBus>().Subscribe<ShowPopupMessage>(message => popup = message);
			var recharge = landmark.GetButtonConfig().Last();
			Assert.True(recharge.Enabled);
			recharge.OnClick(null);
			var confirm = popup.Buttons.Single();
			// The confirm button's Notification is set only once the popup has been built, so the
			// click waits for it.
			Assert.True(Player.RunUntil(() => confirm.Notification != null, 5));
			confirm.OnUIButtonClicked(null);
			Assert.True(Player.RunUntil(() => user.Premium == premium - 5 && balance.Balance.GetBalance(Currency.Premium) == user.Premium, 10));
			// Recharging costs 5 premium and leaves the landmark with 3 charges.
			Assert.Equal(3, (int)fountain["charges_left"]);
		}

		[Fact]
		public void NpcIsUsedForItsRewardAndThenCoolsDown()
		{
			User user = _server.State.UserOfDevice("park-npc");
			// _cooldown_at 0 makes the NPC usable at start; it is found below by Data.id 91.
			user.Objects["Npcs"].Add(new JObject { ["id"] = 91, ["_card"] = 501, ["npc_id"] = 1, ["cell_x"] = 0, ["cell_y"] = 0, ["flipped"] = false, ["_cooldown_at"] = 0L });
			StartGame("park-npc");
			int money = user.Money;
			var npc = Get<IInstanceManager>().Own.EntityManager.GetEntities()
				.Select(each => each.GetModule<NpcDataProvider>()).Single(each => each != null && each.Data.id == 91);

			var use = npc.GetButtonConfig().Single();
			Assert.True(use.Enabled);
			use.OnClick(null);

			var balance = Get<IBalanceProvider>();
			Assert.True(Player.RunUntil(() => user.Money == money + 20 && balance.Balance.GetBalance(Currency.Default) == user.Money, 10));
			// After the reward of 20, the single button is disabled while the NPC cools down.
			Assert.False(npc.GetButtonConfig().Single().Enabled);
		}

		[Fact]
		public void ParkIsExpandedFromAButtonAtItsEdge()
		{
			User user = _server.State.UserOfDevice("park-expand");
			user.Xp = 60;
			StartGame("park-expand");
			int money = user.Money, left = (int)user.Park["cell_x"];
			ShowPopupMessage popup = null;
			Get<IMessageBus>().Subscribe<ShowPopupMessage>(message => popup = message);

			// The edge button publishes the buy popup caught by the subscription above; its first
			// button buys.
			Player.Execute("click UIRoot/ParkExpansions/ButtonPrefab(Clone)");
			var buy = popup.Buttons.First();
			Assert.True(Player.RunUntil(() => buy.Notification != null, 5));
			buy.OnUIButtonClicked(null);

			var park = Get<IInstanceManager>().Own.ParkManager;
			Assert.True(Player.RunUntil(() => park.ParkData.Expansions == 1, 10));
			// One expansion moves the park's cell_x 20 cells lower and costs 1000, and the client
			// balance must match the server.
			Assert.Equal(left - 20, park.ParkData.cell_x);
			Assert.Equal(money - 1000, user.Money);
			Assert.Equal(user.Money, Get<IBalanceProvider>().Balance.GetBalance(Currency.Default));
		}

		[Fact]
		public void MovedDecorationIsSavedWhereItWasDropped()
		{
			User user = StartGame("park-move");
			JObject oak = user.Objects["decorations"].Single();
			GameEntity entity = Find(GameEntityTypeZoo.DECORATIONS, (int)oak["id"]);
			var inputs = Get<IInputManager>();
			var move = new MoveEntityInputMode(entity, false);
			inputs.StartInputMode(move);

			// Drop returns true when the client accepts cell (57, 59); once the input mode ends,
			// the server record and the entity both show the new cell.
			Assert.True(move.Drop(Cell.GetCell(57, 59)));
			Assert.True(Player.RunUntil(() => inputs.CurrentMode == null, 10));
			Assert.Equal(57, (int)oak["cell_x"]);
			Assert.Equal(59, (int)oak["cell_y"]);
			Assert.Equal(Cell.GetCell(57, 59), entity.Spatial.Cell);
		}

		[Fact]
		public void StoredDecorationLeavesTheParkAndReturnsToTheLibrary()
		{
			User user = StartGame("park-store");
			JObject oak = user.Objects["decorations"].Single();
			int held = _server.State.CountOf(user, 301);
			GameEntity entity = Find(GameEntityTypeZoo.DECORATIONS, (int)oak["id"]);

			// Tapping the decoration's own cell opens its context menu, and Button0 stores it.
			Player.Execute("tap " + entity.Spatial.Cell.X + " " + entity.Spatial.Cell.Y);
			Player.Frame();
			Player.Execute("click UIRoot/ContextMenu/Button0");

			// The entity leaves the park at once, before the server answers.
			Assert.False(entity.IsInPark);
			Assert.True(Player.RunUntil(() => Get<ICardManager>().GetCard(301).Count == held + 1, 10));
			Assert.Empty(user.Objects["decorations"]);
			Assert.Equal(held + 1, _server.State.CountOf(user, 301));
			// Runs one more second with no condition, so an error report sent late still arrives
			// before the check.
			Player.RunUntil(() => false, 1);
			Assert.Empty(_server.State.ErrorReports);
		}

		[Fact]
		public void EnclosureIsExtendedFromItsMenuAndTheExtensionStaysAfterARestart()
		{
			User user = _server.State.UserOfDevice("park-extend");
			// Card 202 is added before the start, so the client loads it with the user's cards.
			_server.State.AddCards(user, 202, 1);
			JObject pen = user.Objects["enclosures"].Single();
			StartGame("park-extend");

			// The tap at (64, 64) opens the pen's menu; Button4 leads to the shop window, which
			// one second of frames lets open before ButtonPlace is clicked.
			Player.Execute("tap 64 64");
			Player.Frame();
			Player.Execute("click UIRoot/ContextMenu/Button4");
			Player.RunUntil(() => false, 1);
			// The command's reply starts with ok when the click reached ButtonPlace.
			Assert.StartsWith("ok", Player.Execute("click Navigator/ShopWindow/ButtonPlace"));
			Player.Execute("tap 66 60");
			// The drop at (66, 60) attaches the extension; the server counts it in
			// attachement_count and uses up card 202.
			Assert.True(Player.RunUntil(() => (int)pen["attachement_count"] == 1, 10));
			Assert.Equal(0, _server.State.CountOf(user, 202));

			EndGame();
			StartGame("park-extend");
			// After the reload, the pen's occupied cells include (69, 63), so the extension was
			// saved with the enclosure.
			Assert.Contains(Cell.GetCell(69, 63), Find(GameEntityTypeZoo.ENCLOSURES, (int)pen["id"]).Spatial.OccupiedCells);
			Assert.Empty(_server.State.ErrorReports);
		}

		[Fact]
		public void NpcIsRemovedFromItsMenuAndItsCardReturnsToTheLibrary()
		{
			User user = StartGame("veteran");
			// The veteran device's park must hold exactly one NPC; Single fails otherwise.
			GameEntity npc = Get<IInstanceManager>().Own.EntityManager.GetEntities().Single(each => each.HasModule<NpcDataProvider>());

			// The menu is opened directly on the NPC rather than by a tap, and then Button0
			// removes it.
			ContextMenuBase.Instance.Show(npc, npc.Spatial.Cell);
			Player.Execute("click UIRoot/ContextMenu/Button0");

			Assert.False(npc.IsInPark);
			// The client's card 501 count reaching 1 shows the card came back; the server's Npcs
			// list must then be empty.
			Assert.True(Player.RunUntil(() => Get<ICardManager>().GetCard(501).Count == 1, 10));
			Assert.Empty(user.Objects["Npcs"]);
			Player.RunUntil(() => false, 1);
			Assert.Empty(_server.State.ErrorReports);
		}
	}
}
