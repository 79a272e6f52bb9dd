// Stand-in for the game backend's database: users, card catalog, parks, trades, in memory,
// seeded from the JSON files in data/ (described in data/README.md).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	/// <summary>One owned card kind: how many and when last changed.</summary>
	public class Owned
	{
		public int Count, LastAction, XpCount;
	}

	/// <summary>A player: account, balance, level, library and park (data/users.json shape).</summary>
	public class User
	{
		public int Id;
		public string DeviceId, Login, Password, Username, Role = "User";
		public int Money, Premium, Xp;
		public bool HasPaidPremium;
		public Dictionary<int, Owned> Library = new Dictionary<int, Owned>();
		public List<int> UnlockedCards = new List<int>();
		public JObject Park;
		/// <summary>Park objects by list name: animals, decorations, enclosures, landmarks, Npcs, buildings, EnclosureObjects.</summary>
		public Dictionary<string, List<JObject>> Objects = new Dictionary<string, List<JObject>>();
		public long ParkMoneySince;
		public Dictionary<string, float> Statistics = new Dictionary<string, float>();
		public List<JObject> Notifications = new List<JObject>();
		public List<JObject> TradeSlots = new List<JObject>();
		public List<JObject> Screenshots = new List<JObject>();

		/// <summary>Adds to one of the player's statistics counters.</summary>
		public void Count(string stat, float amount) => Statistics[stat] = Statistics.GetValueOrDefault(stat) + amount;
	}

	public class State
	{
		public readonly JArray Cards;
		public readonly JObject Prototypes, Constants, Loca, Game;
		public readonly JArray BuyOptions;
		public readonly List<User> Users;
		/// <summary>Open trade offers of all users: {Id, user_id, offer_card, request_card (null = any), friend_id}.</summary>
		public readonly List<JObject> Offers;
		public readonly List<JObject> ErrorReports = new List<JObject>();
		private readonly JObject _newPlayer;
		private readonly HashSet<string> _adminDevices;
		private readonly JObject _devicePlayers;
		private readonly Dictionary<string, int> _sessions = new Dictionary<string, int>();
		private int _nextId = 1000;
		public User LastLogin;

		public State(string folder)
		{
			JToken Read(string name) => JToken.Parse(File.ReadAllText(Path.Combine(folder, name)));
			Cards = (JArray)Read("cards.json");
			Prototypes = (JObject)Read("prototypes.json");
			Constants = (JObject)Read("constants.json");
			Loca = (JObject)Read("loca.json");
			Game = (JObject)Read("game.json");
			BuyOptions = (JArray)Read("buy_options.json");
			var users = (JObject)Read("users.json");
			_newPlayer = (JObject)users["new_player"];
			_adminDevices = new HashSet<string>(users["admin_device_ids"].ToObject<string[]>());
			_devicePlayers = (JObject)users["device_players"] ?? new JObject();
			Users = users["users"].Select(u => MakeUser((JObject)u)).ToList();
			Offers = users["offers"].Cast<JObject>().ToList();
		}

		public static long Now => DateTimeOffset.UtcNow.ToUnixTimeSeconds();

		public int NewId() => ++_nextId;

		private User MakeUser(JObject data)
		{
			var u = data.ToObject<User>();
			foreach (var kind in ParkLists)
				if (!u.Objects.ContainsKey(kind))
					u.Objects[kind] = new List<JObject>();
			foreach (var o in u.Objects.Values.SelectMany(l => l))
				_nextId = Math.Max(_nextId, (int)o["id"]);
			u.Park["user_id"] = u.Id;
			u.Park["id"] = u.Id;
			// A seed's ParkMoneySince counts from the server's start (-3600: an hour of entrance money waits).
			u.ParkMoneySince += Now;
			// So does a seed slot's cooldown end (0: the slot is free).
			foreach (var slot in u.TradeSlots.Where(s => (long)s["_busy_until"] != 0))
				slot["_busy_until"] = (long)slot["_busy_until"] + Now;
			return u;
		}

		public static readonly string[] ParkLists = { "animals", "buildings", "decorations", "enclosures", "EnclosureObjects", "Npcs", "landmarks" };

		#region users and sessions

		/// <summary>The user of a session id; without one, the last user who logged in (a single-player server).</summary>
		public User UserOfSession(string sid)
		{
			if (sid != null && _sessions.TryGetValue(sid, out int id))
				return Users.First(u => u.Id == id);
			return LastLogin;
		}

		public string OpenSession(User user)
		{
			string sid = Guid.NewGuid().ToString("N");
			_sessions[sid] = user.Id;
			LastLogin = user;
			return sid;
		}

		/// <summary>The player of a device id; an unknown device gets a new player from data/users.json "new_player",
		/// with what "device_players" gives that device (a player of the runs, e.g. close to a level-up).</summary>
		public User UserOfDevice(string deviceId)
		{
			var user = Users.FirstOrDefault(u => u.DeviceId == deviceId);
			if (user != null)
				return user;
			var data = (JObject)_newPlayer.DeepClone();
			data["Id"] = Enumerable.Range(1, Users.Count + 1).First(id => Users.All(u => u.Id != id));
			data["DeviceId"] = deviceId;
			data["Username"] = (string)data["Username"] + " " + data["Id"];
			if (_adminDevices.Contains(deviceId))
				data["Role"] = "Admin";
			if (_devicePlayers[deviceId] is JObject seed)
				data.Merge(seed, new JsonMergeSettings { MergeArrayHandling = MergeArrayHandling.Replace });
			user = MakeUser(data);
			Users.Add(user);
			return user;
		}

		public User UserById(int id) => Users.FirstOrDefault(u => u.Id == id) ?? throw new RpcException(-32602, "no user " + id);

		#endregion

		#region catalog

		public JObject Card(int id) => Cards.Cast<JObject>().FirstOrDefault(c => (int)c["id"] == id) ?? throw new RpcException(-32602, "no card " + id);

		public JObject Prototype(string list, int id) =>
			Prototypes[list]?.Cast<JObject>().FirstOrDefault(p => (int)p["id"] == id) ?? throw new RpcException(-32602, "no " + list + " prototype " + id);

		public float Const(string name) => (float)Constants[name][0];

		public JObject BuyOption(string identifier) =>
			BuyOptions.Cast<JObject>().FirstOrDefault(o => (string)o["identifier"] == identifier) ?? throw new RpcException(-32602, "no buy option " + identifier);

		#endregion

		#region library, balance and level

		/// <summary>The card as the client's VOCard reads an owned card: {id, count, last_action, xp_count}.</summary>
		public JObject CardState(User u, int cardId)
		{
			u.Library.TryGetValue(cardId, out var owned);
			return new JObject
			{
				["id"] = cardId, ["count"] = owned?.Count ?? 0,
				["last_action"] = owned?.LastAction ?? 0, ["xp_count"] = owned?.XpCount ?? 0,
			};
		}

		/// <summary>The catalog's card with the user's state of it, as an answer that the client reads as a whole card.</summary>
		public JObject OwnedCard(User u, int cardId)
		{
			var card = (JObject)Card(cardId).DeepClone();
			card.Merge(CardState(u, cardId));
			return card;
		}

		public int CountOf(User u, int cardId) => u.Library.TryGetValue(cardId, out var o) ? o.Count : 0;

		public void AddCards(User u, int cardId, int amount)
		{
			if (!u.Library.TryGetValue(cardId, out var owned))
				u.Library[cardId] = owned = new Owned();
			owned.Count = Math.Max(0, owned.Count + amount);
			owned.LastAction = (int)Now;
		}

		public JObject Balance(User u) => new JObject { ["balance"] = u.Money, ["balance_premium"] = u.Premium };

		/// <summary>Takes the amount if the balance has it; "Balance"/"BalancePremium" names what is short, null when paid.</summary>
		public string Pay(User u, string currency, int amount)
		{
			bool premium = currency == "premium";
			if ((premium ? u.Premium : u.Money) < amount)
				return premium ? "BalancePremium" : "Balance";
			if (premium)
			{
				u.Premium -= amount;
				u.Count("premium_spent", amount);
			}
			else
				u.Money -= amount;
			return null;
		}

		public int[] LevelXp => Game["level_xp"].ToObject<int[]>();

		public int Level(User u) => Math.Max(1, LevelXp.Count(x => x <= u.Xp));

		public JObject LevelInfo(User u)
		{
			int level = Level(u);
			var table = LevelXp;
			return new JObject
			{
				["Level"] = level, ["Xp"] = u.Xp, ["CurrentLevelXp"] = table[level - 1],
				["NextLevelXp"] = level < table.Length ? table[level] : table[level - 1],
			};
		}

		/// <summary>Told of each user whose level rose (level challenges pay out then).</summary>
		public event Action<User> LevelRose;

		/// <summary>Adds XP and answers it as the client's ReceivedXp (XpGranted, LevelUp, level info).</summary>
		public JObject GrantXp(User u, int xp)
		{
			int before = Level(u);
			u.Xp += xp;
			if (Level(u) > before)
				LevelRose?.Invoke(u);
			var info = LevelInfo(u);
			info["XpGranted"] = xp;
			info["LevelUp"] = (int)info["Level"] > before;
			info["Rewards"] = new JArray();
			info["NewStoryTasks"] = new JArray();
			for (int level = before + 1; level <= (int)info["Level"]; level++)
				LevelReached(u, level);
			return info;
		}

		/// <summary>The reward row of a level (data/game.json "level_rewards"): {Level, Money, Premium}; zeros when none.</summary>
		public JObject LevelRewards(int level) =>
			Game["level_rewards"]?.Cast<JObject>().FirstOrDefault(r => (int)r["Level"] == level) ?? new JObject { ["Level"] = level, ["Money"] = 0, ["Premium"] = 0 };

		/// <summary>Grants the level's money and premium and sends the level-up notification (131) with them and the cards the level unlocks;
		/// a level of data/game.json "level_card_choice" offers its cards to choose from (130).</summary>
		private void LevelReached(User u, int level)
		{
			var row = LevelRewards(level);
			u.Money += (int)row["Money"];
			u.Premium += (int)row["Premium"];
			Notify(u, 131, new JObject
			{
				["result"] = new JObject
				{
					["new_level"] = level, ["money_granted"] = row["Money"], ["premium_granted"] = row["Premium"],
					["Cards"] = new JArray(Cards.Where(k => (int)k["level"] == level).Select(k => new JObject { ["id"] = k["id"] })),
					["Rewards"] = new JArray(),
				},
			});
			if (Game["level_card_choice"]?[level.ToString()] is JArray choice)
				Notify(u, 130, new JObject { ["cards"] = choice.DeepClone() });
		}

		#endregion

		#region park

		/// <summary>Money waiting at the park entrance: income per minute since the last collection, capped.</summary>
		public int ParkMoney(User u)
		{
			int perMinute = (int)Game["park_income_base"] + (int)Game["park_income_per_animal"] * u.Objects["animals"].Count;
			return (int)Math.Min(Const("park_money_cap"), (Now - u.ParkMoneySince) / 60 * perMinute);
		}

		public JObject ParkOf(User u)
		{
			var park = (JObject)u.Park.DeepClone();
			park["Money"] = ParkMoney(u);
			park["CanAdminister"] = park["CanBreed"] = park["CanTrade"] = u == LastLogin;
			return park;
		}

		public (string list, JObject obj) FindObject(User u, int id)
		{
			foreach (var pair in u.Objects)
			{
				var o = pair.Value.FirstOrDefault(x => (int)x["id"] == id);
				if (o != null)
					return (pair.Key, o);
			}
			throw new RpcException(-32602, "no park object " + id);
		}

		#endregion

		public void Notify(User u, int type, JObject parameters) =>
			u.Notifications.Add(new JObject { ["Id"] = NewId(), ["Type"] = type, ["Params"] = parameters, ["Delay"] = 0 });
	}
}
