// Stand-in for the backend's "user" and "util"/"Util" services (login, account, level, start data,
// localisation, constants, error reports).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	public class UserHandler
	{
		private readonly GameServer _server;
		private State State => _server.State;

		public UserHandler(GameServer server) { _server = server; }

		/// <summary>getStartData keys ("Module_method") and the call that answers each; missing calls give the fallback.</summary>
		private static readonly (string key, string source, string method, JToken fallback)[] StartData =
		{
			("User_getAccountSettings", "user", "getAccountSettings", null),
			("Achievements_getAchievements", "Achievements", "getAchievements", new JArray()),
			("User_getAnimalActions", "user", "getAnimalActions", new JArray()),
			("User_getBalance", "user", "getBalance", null),
			("Booster_getBoosterCount", "Booster", "getBoosterCount", null),
			("Breeding_getBreedingSlots", "Breeding", "getBreedingSlots", new JArray()),
			("Payment_getBuyOptions", "Payment", "getBuyOptions", null),
			("Trade_getCardParts", "CardParts", "getCardParts", null),
			("Park_getCompleteParkOfUser", "park", "getCompleteParkOfUser", null),
			("Bargain_getCurrentBargain", "bargain", "getCurrentBargain", null),
			("Employees_getEmployees", "Employees", "getEmployees", new JArray()),
			("Employees_getEmployeeSlots", "Employees", "getEmployeeSlots", new JArray()),
			("Park_getForeignParkState", "park", "getForeignParkState", null),
			("User_getLevelInfo", "user", "getLevelInfo", null),
			("Shop_getLibraryCards", "Shop", "getLibraryCards", null),
			("User_getNotifications", "user", "getNotifications", null),
			("Park_getParkSimulation", "park", "getParkSimulation", null),
			("User_getPaymentOnceConfig", "user", "getPamyentOnceConfig", null),
			("SeasonalEvents_getSeasonalEvents", "seasonalEvents", "getSeasonalEvents", null),
			("User_getStatistics", "user", "getStatistics", null),
			("Tasks_getStoryTasksInfo", "StoryTasks", "getStoryTasksInfo", null),
			("Tasks_getTasks", "Tasks", "getTasks", null),
			("User_getTutorialProgress", "Tutorial", "getTutorialProgress", new JArray()),
			("Shop_getUnlockCardPrice", "Shop", "getUnlockCardPrice", null),
			("Friends_getUnreadMessageCount", "Friends", "getUnreadMessageCount", 0),
			("Achievements_getUserAchievementsAndProgress", "Achievements", "getUserAchievements", null),
			("Tasks_UserTasksAndProgress", "Tasks", "getUserTasksAndProgress", new JArray()),
		};

		public void Register()
		{
			const string Service = "user";
			_server.Register(Service, "loginAction", c =>
			{
				var user = State.UserOfDevice(c.Str(0) ?? "");
				c.SessionId = State.OpenSession(user);
				return 1;
			});
			_server.Register(Service, "loginWithUserDataAction", c => LoginWithCredentials(c, true));
			_server.Register(Service, "validateLogin", c => LoginWithCredentials(c, true));
			_server.Register(Service, "validateVersion", c => c.Str(0) == (string)State.Game["client_version"]);
			_server.Register(Service, "getAppSettings", c => State.Game["app_settings"]);
			_server.Register(Service, "getContentLocation", c => new JObject { ["url"] = c.BaseUrl + "assets/" });
			_server.Register(Service, "getStartData", c =>
			{
				var o = new JObject();
				foreach (var (key, source, method, fallback) in StartData)
					o[key] = _server.Has(source, method) ? _server.Invoke(source, method, c.Me, c.Me.Id) : fallback;
				return o;
			});
			_server.Register(Service, "getAccountSettings", c => new JObject
			{
				["Id"] = c.Me.Id, ["Username"] = c.Me.Username, ["Role"] = c.Me.Role,
				["FriendFeatureEnabled"] = true, ["UsernameValidated"] = true,
				["HasPaidPremium"] = c.Me.HasPaidPremium, ["VisitorCapLevel"] = "Full",
			});
			_server.Register(Service, "getLevelInfo", c => State.LevelInfo(c.Me));
			_server.Register(Service, "getLevelUnlockRewards", c => new JObject
			{
				["OldLevel"] = State.Level(c.Me), ["NewLevel"] = State.Level(c.Me) + 1,
				["Cards"] = new JArray(State.Cards.Where(k => (int)k["level"] == State.Level(c.Me) + 1).Select(k => new JObject { ["id"] = k["id"] })),
				["Rewards"] = new JArray(State.LevelRewards(State.Level(c.Me) + 1)),
			});
			_server.Register(Service, "getBalance", c => State.Balance(c.Me));
			_server.Register(Service, "getNotifications", c => new JArray(c.Me.Notifications));
			_server.Register(Service, "setNotificationFetched", c =>
			{
				// A card choice gets its card: the level-up's (130) the offered card picked (params "card"),
				// the friend star's (103) the first offered, which the client turns up as the pick.
				var n = c.Me.Notifications.FirstOrDefault(x => (int)x["Id"] == c.Int(0));
				var offered = n?["Params"]?["cards"]?.Select(t => (int)t).ToList();
				int type = (int?)n?["Type"] ?? 0;
				int card = type == 130 ? (int?)(c.Param(1) as JObject)?["card"] ?? 0 : type == 103 ? offered[0] : 0;
				if (offered != null && offered.Contains(card))
					State.AddCards(c.Me, card, 1);
				c.Me.Notifications.Remove(n);
				// The client runs the popup's after-fetch step for the id answered.
				return c.Int(0);
			});
			_server.Register(Service, "getStatistics", c => JObject.FromObject(c.Me.Statistics));
			_server.Register(Service, "getStatistic", c =>
			{
				string name = c.Str(1) ?? c.Str(0);
				return new JObject { ["Name"] = name, ["Value"] = c.Me.Statistics.TryGetValue(name, out var v) ? v : 0 };
			});
			_server.Register(Service, "getAnimalActions", c => new JArray());
			_server.Register(Service, "changeUserName", c =>
			{
				string name = c.Str(0);
				if (name == c.Me.Username)
					return new JObject { ["Username"] = name, ["Success"] = true, ["State"] = "same_name" };
				if (string.IsNullOrWhiteSpace(name) || State.Users.Any(u => u.Username == name))
					return new JObject { ["Username"] = c.Me.Username, ["Success"] = false, ["State"] = "user_exists" };
				c.Me.Username = name;
				return new JObject { ["Username"] = name, ["Success"] = true, ["State"] = "ok" };
			});
			_server.Register(Service, "changeLoginAndPassword", c =>
			{
				string login = c.Str(0), password = c.Str(1);
				bool taken = State.Users.Any(u => u != c.Me && u.Login == login);
				if (!taken)
				{
					c.Me.Login = login;
					c.Me.Password = password;
				}
				return new JObject
				{
					["login"] = new JObject { ["success"] = !taken, ["state"] = taken ? "user_exists" : "same_name" },
					["password"] = new JObject { ["result"] = !taken },
				};
			});
			_server.Register(Service, "getPamyentConfig", c => State.Game["payment_config"]);
			// The first-payment offer is for players who never paid premium; others get one without cards.
			_server.Register(Service, "getPamyentOnceConfig", c => c.Me.HasPaidPremium
				? new JObject { ["Name"] = State.Game["payment_once_config"]["Name"], ["Coins"] = 0, ["Cards"] = new JArray() }
				: State.Game["payment_once_config"]);
		}

		/// <summary>Codes: 1 ok, -1 no such login, -3 wrong password.</summary>
		private JToken LoginWithCredentials(Call c, bool openSession)
		{
			var user = State.Users.FirstOrDefault(u => u.Login != null && u.Login == c.Str(0));
			if (user == null)
				return -1;
			if (user.Password != c.Str(1))
				return -3;
			if (openSession)
				c.SessionId = State.OpenSession(user);
			return 1;
		}
	}

	public class UtilHandler
	{
		private readonly GameServer _server;
		private State State => _server.State;

		public UtilHandler(GameServer server) { _server = server; }

		public void Register()
		{
			_server.Register("util", "getLastRecacheDate", c => State.Game["recache_date"]);
			_server.Register("util", "getLocalizationPart", c =>
			{
				int size = c.Int(0, 1000), offset = c.Int(1);
				var part = new JObject(State.Loca.Properties().Skip(offset).Take(size).Select(p => new JProperty(p.Name, p.Value)));
				return new JObject { ["Loca"] = part };
			});
			_server.Register("util", "getLocalization", c => new JObject { ["hash"] = c.Str(0), ["value"] = (string)State.Loca[c.Str(0) ?? ""] ?? c.Str(0) });
			_server.Register("util", "getGameConstantsTable", c => State.Constants);
			_server.Register("Util", "throwException", c =>
			{
				var report = new JObject { ["level"] = c.Param(0), ["report"] = c.Param(1), ["time"] = State.Now };
				State.ErrorReports.Add(report);
				Console.WriteLine("[client error] " + ((string)(c.Param(1) as JObject)?["FullMessage"] ?? c.Param(1)?.ToString()));
				return true;
			});
		}
	}
}
