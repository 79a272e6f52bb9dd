// Stand-in for the backend's "user" and "util"/"Util" services (login, account, level, start data,
// localisation, constants, error reports).
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	public class UserHandler
	{
		private readonly GameServer _s;
		private State St => _s.State;

		public UserHandler(GameServer server) { _s = server; }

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
			const string S = "user";
			_s.Register(S, "loginAction", c =>
			{
				var user = St.UserOfDevice(c.Str(0) ?? "");
				c.SessionId = St.OpenSession(user);
				return 1;
			});
			_s.Register(S, "loginWithUserDataAction", c => LoginWithCredentials(c, true));
			_s.Register(S, "validateLogin", c => LoginWithCredentials(c, true));
			_s.Register(S, "validateVersion", c => c.Str(0) == (string)St.Game["client_version"]);
			_s.Register(S, "getAppSettings", c => St.Game["app_settings"]);
			_s.Register(S, "getContentLocation", c => new JObject { ["url"] = c.BaseUrl + "assets/" });
			_s.Register(S, "getStartData", c =>
			{
				var o = new JObject();
				foreach (var (key, source, method, fallback) in StartData)
					o[key] = _s.Has(source, method) ? _s.Invoke(source, method, c.Me, c.Me.Id) : fallback;
				return o;
			});
			_s.Register(S, "getAccountSettings", c => new JObject
			{
				["Id"] = c.Me.Id, ["Username"] = c.Me.Username, ["Role"] = c.Me.Role,
				["FriendFeatureEnabled"] = true, ["UsernameValidated"] = true,
				["HasPaidPremium"] = c.Me.HasPaidPremium, ["VisitorCapLevel"] = "Full",
			});
			_s.Register(S, "getLevelInfo", c => St.LevelInfo(c.Me));
			_s.Register(S, "getLevelUnlockRewards", c => new JObject
			{
				["OldLevel"] = St.Level(c.Me), ["NewLevel"] = St.Level(c.Me) + 1,
				["Cards"] = new JArray(St.Cards.Where(k => (int)k["level"] == St.Level(c.Me) + 1).Select(k => new JObject { ["id"] = k["id"] })),
				["Rewards"] = new JArray(St.LevelRewards(St.Level(c.Me) + 1)),
			});
			_s.Register(S, "getBalance", c => St.Balance(c.Me));
			_s.Register(S, "getNotifications", c => new JArray(c.Me.Notifications));
			_s.Register(S, "setNotificationFetched", c =>
			{
				// A card choice gets its card: the level-up's (130) the offered card picked (params "card"),
				// the friend star's (103) the first offered, which the client turns up as the pick.
				var n = c.Me.Notifications.FirstOrDefault(x => (int)x["Id"] == c.Int(0));
				var offered = n?["Params"]?["cards"]?.Select(t => (int)t).ToList();
				int type = (int?)n?["Type"] ?? 0;
				int card = type == 130 ? (int?)(c.P(1) as JObject)?["card"] ?? 0 : type == 103 ? offered[0] : 0;
				if (offered != null && offered.Contains(card))
					St.AddCards(c.Me, card, 1);
				c.Me.Notifications.Remove(n);
				// The client runs the popup's after-fetch step for the id answered.
				return c.Int(0);
			});
			_s.Register(S, "getStatistics", c => JObject.FromObject(c.Me.Statistics));
			_s.Register(S, "getStatistic", c =>
			{
				string name = c.Str(1) ?? c.Str(0);
				return new JObject { ["Name"] = name, ["Value"] = c.Me.Statistics.TryGetValue(name, out var v) ? v : 0 };
			});
			_s.Register(S, "getAnimalActions", c => new JArray());
			_s.Register(S, "changeUserName", c =>
			{
				string name = c.Str(0);
				if (name == c.Me.Username)
					return new JObject { ["Username"] = name, ["Success"] = true, ["State"] = "same_name" };
				if (string.IsNullOrWhiteSpace(name) || St.Users.Any(u => u.Username == name))
					return new JObject { ["Username"] = c.Me.Username, ["Success"] = false, ["State"] = "user_exists" };
				c.Me.Username = name;
				return new JObject { ["Username"] = name, ["Success"] = true, ["State"] = "ok" };
			});
			_s.Register(S, "changeLoginAndPassword", c =>
			{
				string login = c.Str(0), password = c.Str(1);
				bool taken = St.Users.Any(u => u != c.Me && u.Login == login);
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
			_s.Register(S, "getPamyentConfig", c => St.Game["payment_config"]);
			// The first-payment offer is for players who never paid premium; others get one without cards.
			_s.Register(S, "getPamyentOnceConfig", c => c.Me.HasPaidPremium
				? new JObject { ["Name"] = St.Game["payment_once_config"]["Name"], ["Coins"] = 0, ["Cards"] = new JArray() }
				: St.Game["payment_once_config"]);
		}

		/// <summary>Codes: 1 ok, -1 no such login, -3 wrong password.</summary>
		private JToken LoginWithCredentials(Call c, bool openSession)
		{
			var user = St.Users.FirstOrDefault(u => u.Login != null && u.Login == c.Str(0));
			if (user == null)
				return -1;
			if (user.Password != c.Str(1))
				return -3;
			if (openSession)
				c.SessionId = St.OpenSession(user);
			return 1;
		}
	}

	public class UtilHandler
	{
		private readonly GameServer _s;
		private State St => _s.State;

		public UtilHandler(GameServer server) { _s = server; }

		public void Register()
		{
			_s.Register("util", "getLastRecacheDate", c => St.Game["recache_date"]);
			_s.Register("util", "getLocalizationPart", c =>
			{
				int size = c.Int(0, 1000), offset = c.Int(1);
				var part = new JObject(St.Loca.Properties().Skip(offset).Take(size).Select(p => new JProperty(p.Name, p.Value)));
				return new JObject { ["Loca"] = part };
			});
			_s.Register("util", "getLocalization", c => new JObject { ["hash"] = c.Str(0), ["value"] = (string)St.Loca[c.Str(0) ?? ""] ?? c.Str(0) });
			_s.Register("util", "getGameConstantsTable", c => St.Constants);
			_s.Register("Util", "throwException", c =>
			{
				var report = new JObject { ["level"] = c.P(0), ["report"] = c.P(1), ["time"] = State.Now };
				St.ErrorReports.Add(report);
				Console.WriteLine("[client error] " + ((string)(c.P(1) as JObject)?["FullMessage"] ?? c.P(1)?.ToString()));
				return true;
			});
		}
	}
}
