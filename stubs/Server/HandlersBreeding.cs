// Stand-in for the backend's "Breeding", "CardParts" and "Employees" services and the paid
// employee calls of "Payment" (buyEmployeeSlot, buyEmployee).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	public class BreedingHandlers
	{
		private readonly GameServer _server;
		private State State => _server.State;
		/// <summary>Per user: the breeding task (server-only "_start_id": park objects above it count as new), breeding and employee slots.</summary>
		private readonly Dictionary<int, JObject> _tasks = new Dictionary<int, JObject>();
		private readonly Dictionary<int, JArray> _breedingSlots = new Dictionary<int, JArray>();
		private readonly Dictionary<int, JArray> _employeeSlots = new Dictionary<int, JArray>();

		public BreedingHandlers(GameServer server) { _server = server; }

		public void Register()
		{
			const string BreedingService = "Breeding";
			_server.Register(BreedingService, "getBreedingSlots", c => Slots(_breedingSlots, c.Me, "breeding_slots"));
			_server.Register(BreedingService, "getBreedingTask", c => Task(c.Me));
			_server.Register(BreedingService, "startBreedingTask", c =>
			{
				if ((int)Task(c.Me)["id"] <= 0)
					_tasks[c.Me.Id] = NewTask(c.Int(0, 1), 0);
				return Task(c.Me);
			});
			_server.Register(BreedingService, "restartBreedingTask", c =>
			{
				var task = Task(c.Me);
				var option = State.BuyOption("reset_breeding_task");
				if ((int)task["id"] > 0 && State.Pay(c.Me, (string)option["currency"], (int)option["price"]) == null)
					_tasks[c.Me.Id] = NewTask((int)task["difficulty"], (int)task["counter"] + 1);
				return new JObject { ["balance"] = State.Balance(c.Me), ["data"] = Task(c.Me) };
			});
			_server.Register(BreedingService, "assumeBreedingTaskFinished", c =>
			{
				var task = Task(c.Me);
				bool done = task["subTasks"].All(t => (int)t["progress"] >= (int)t["amount"]);
				if ((int)task["id"] > 0 && (done || (int)task["expire_delta_time"] <= 0))
				{
					_tasks[c.Me.Id]["success"] = done;
					if (done && task["success_card_id"].Type == JTokenType.Null)
						_tasks[c.Me.Id]["success_card_id"] = PartId((string)task["rewardCards"][0]);
				}
				return Task(c.Me);
			});
			_server.Register(BreedingService, "changeBreedingTaskReward", c =>
			{
				var task = Task(c.Me);
				string[] names = { "easy", "medium", "hard" };
				var option = State.BuyOption("change_breeding_task_reward_" + names[Math.Clamp((int)task["difficulty"], 1, 3) - 1]);
				if ((bool)task["success"] && task["rewardCards"].Any(r => PartId((string)r) == c.Int(0))
					&& State.Pay(c.Me, (string)option["currency"], (int)option["price"]) == null)
					_tasks[c.Me.Id]["success_card_id"] = c.Int(0);
				return new JObject { ["Balance"] = State.Balance(c.Me) };
			});
			_server.Register(BreedingService, "finishBreedingTask", c =>
			{
				var task = Task(c.Me);
				if ((bool)task["success"])
				{
					int card = (int)task["success_card_id"];
					State.AddCards(c.Me, card, 1);
					State.GrantXp(c.Me, (int)task["reward_xp"]);
					task["receivedRewardCardId"] = card;
				}
				_tasks.Remove(c.Me.Id);
				return task;
			});

			const string CardPartsService = "CardParts";
			_server.Register(CardPartsService, "getCardParts", c => new JArray(Parts().Select(p => State.CardState(c.Me, (int)p["id"]))));
			_server.Register(CardPartsService, "redeemCard", c =>
			{
				var part = Part(c.Int(0));
				int id = (int)part["id"], parts = (int)part["parts"], target = (int)part["redeem_card_id"];
				if (State.CountOf(c.Me, id) < parts)
					return new JObject { ["part"] = State.CardState(c.Me, id) };
				State.AddCards(c.Me, id, -parts);
				State.AddCards(c.Me, target, 1);
				return new JObject { ["part"] = State.CardState(c.Me, id), ["card"] = State.CardState(c.Me, target) };
			});
			_server.Register(CardPartsService, "completeCard", c =>
			{
				var part = Part(c.Int(0));
				int id = (int)part["id"], missing = Math.Max(0, (int)part["parts"] - State.CountOf(c.Me, id));
				var option = State.BuyOption("complete_card_part_" + (string)part["rarity"]);
				string failure = missing == 0 ? "Invalid" : State.Pay(c.Me, (string)option["currency"], (int)option["price"] * missing);
				if (failure == null)
					State.AddCards(c.Me, id, missing);
				return PaymentHandler.Answer(State, c.Me, failure, new JObject { ["Data"] = State.CardState(c.Me, id) });
			});

			const string EmployeesService = "Employees";
			_server.Register(EmployeesService, "getEmployees", c => State.Game["employees"]);
			_server.Register(EmployeesService, "getEmployeeSlots", c => Slots(_employeeSlots, c.Me, "employee_slots"));
			_server.Register("Payment", "buyEmployeeSlot", c =>
			{
				var slot = EmployeeSlot(c.Me, c.Int(0));
				string failure = !(bool)slot["Locked"] ? "Invalid" : State.Level(c.Me) < (int)slot["level"] ? "Level" : State.Pay(c.Me, (string)slot["Currency"], (int)slot["price"]);
				if (failure == null)
					slot["Locked"] = false;
				return PaymentHandler.Answer(State, c.Me, failure, new JObject { ["Data"] = slot.DeepClone() });
			});
			_server.Register("Payment", "buyEmployee", c =>
			{
				var slot = EmployeeSlot(c.Me, c.Int(0));
				var employee = State.Game["employees"].FirstOrDefault(e => (int)e["Id"] == c.Int(1));
				string failure = employee == null || (bool)slot["Locked"] ? "Invalid" : State.Pay(c.Me, (string)employee["Currency"], (int)employee["price"]);
				if (failure == null)
				{
					slot["employee_id"] = employee["Id"];
					slot["employee_delta_expires"] = (int)((float)employee["Duration"] * 86400);
				}
				return PaymentHandler.Answer(State, c.Me, failure, new JObject { ["Data"] = slot.DeepClone() });
			});
		}

		private JArray Slots(Dictionary<int, JArray> slots, User u, string template)
		{
			if (!slots.TryGetValue(u.Id, out var list))
				slots[u.Id] = list = (JArray)State.Game[template].DeepClone();
			return list;
		}

		private JObject EmployeeSlot(User u, int id) =>
			Slots(_employeeSlots, u, "employee_slots").Cast<JObject>().FirstOrDefault(s => (int)s["Id"] == id) ?? throw new RpcException(-32602, "no employee slot " + id);

		private IEnumerable<JObject> Parts() => State.Cards.Cast<JObject>().Where(k => (string)k["type"] == "part");

		/// <summary>The id of the card part a breeding task names as its reward.</summary>
		private int PartId(string name) => (int)Parts().First(p => (string)p["name"] == name)["id"];

		private JObject Part(int id) => Parts().FirstOrDefault(p => (int)p["id"] == id) ?? throw new RpcException(-32602, "card " + id + " is no card part");

		/// <summary>A new task of the difficulty from data (game.json breeding_tasks); it expires after its duration.</summary>
		private JObject NewTask(int difficulty, int counter)
		{
			var template = State.Game["breeding_tasks"][Math.Clamp(difficulty, 1, 3).ToString()];
			return new JObject
			{
				["id"] = State.NewId(), ["difficulty"] = difficulty, ["counter"] = counter, ["_start_id"] = State.NewId(),
				["_expires"] = State.Now + (long)template["duration"], ["rewardCards"] = template["rewardCards"].DeepClone(),
				["reward_xp"] = template["reward_xp"], ["receivedRewardCardId"] = 0, ["success"] = false, ["success_card_id"] = null,
				["subTasks"] = new JArray(template["subTasks"].Select(t =>
				{
					var animal = State.Prototype("animals", (int)t["animal_id"]);
					return new JObject { ["animal_id"] = t["animal_id"], ["amount"] = t["amount"], ["card_id"] = int.Parse((string)animal["card_id"]), ["game_object_type"] = animal["species"], ["progress"] = 0 };
				})),
			};
		}

		/// <summary>The user's task as the client reads it (id 0 = none): progress counts the user's animals of each kind placed since the start; it is due when expired or done.</summary>
		private JObject Task(User u)
		{
			if (!_tasks.TryGetValue(u.Id, out var task))
				return new JObject { ["id"] = 0, ["difficulty"] = 0, ["expire_delta_time"] = 0, ["counter"] = 0, ["rewardCards"] = new JArray(), ["reward_xp"] = 0, ["receivedRewardCardId"] = 0, ["subTasks"] = new JArray(), ["success"] = false, ["success_card_id"] = null };
			foreach (var sub in task["subTasks"])
				sub["progress"] = Math.Min((int)sub["amount"], u.Objects["animals"].Count(a => (int)a["animal_id"] == (int)sub["animal_id"] && (int)a["id"] > (int)task["_start_id"]));
			// A task whose animals are all there is due: the client asks whether it is finished.
			bool done = task["subTasks"].All(t => (int)t["progress"] >= (int)t["amount"]);
			task["expire_delta_time"] = done ? 0 : Math.Max(0, (long)task["_expires"] - State.Now);
			var answer = (JObject)task.DeepClone();
			answer.Remove("_start_id");
			answer.Remove("_expires");
			return answer;
		}
	}
}
