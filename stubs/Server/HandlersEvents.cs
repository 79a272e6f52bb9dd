// Stand-in for the backend's "bargain", "events", "seasonalEvents", "voting" and "social" services.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	public class EventHandlers
	{
		private readonly GameServer _s;
		private readonly Random _random = new Random();
		private State St => _s.State;
		/// <summary>Per user: the seasonal events and calendars (game.json), with their progress and opened doors.</summary>
		private readonly System.Collections.Generic.Dictionary<string, JArray> _events = new System.Collections.Generic.Dictionary<string, JArray>();
		private readonly System.Collections.Generic.Dictionary<int, JObject> _challenges = new System.Collections.Generic.Dictionary<int, JObject>();

		public EventHandlers(GameServer server) { _s = server; }

		public void Register()
		{
			var bargain = (JObject)St.Game["bargain"];
			_s.Register("bargain", "getCurrentBargain", c => Bargain(bargain));
			_s.Register("bargain", "buyBargain", c =>
			{
				var card = St.Card((int)bargain["card_id"]);
				int amount = Math.Max(1, c.Int(0, 1));
				int price = (int)Math.Ceiling((int)card["price"] * amount * (float)bargain["faktor"]);
				if (St.Pay(c.Me, (string)card["currency"], price) == null)
					St.AddCards(c.Me, (int)card["id"], amount);
				var data = (JObject)card.DeepClone();
				data.Merge(St.CardState(c.Me, (int)card["id"]));
				return new JObject { ["balance"] = St.Balance(c.Me), ["data"] = data };
			});

			_s.Register("events", "getCurrentEvents", c => St.Game["mini_events"]);

			const string E = "seasonalEvents";
			_s.Register(E, "getSeasonalEvents", c => Events(c.Me, "seasonal_events"));
			_s.Register(E, "getSeasonalEventProgress", c => Events(c.Me, "seasonal_events").FirstOrDefault());
			_s.Register(E, "buySeasonalEvent", c =>
			{
				int cardId = c.Int(0), amount = Math.Max(1, c.Int(1, 1));
				var ev = Events(c.Me, "seasonal_events").FirstOrDefault(x => x["buyable"].Any(b => (int)b["card_id"] == cardId)) ?? throw new RpcException(-32602, "card " + cardId + " is in no seasonal event");
				var card = St.Card(cardId);
				var buyable = ev["buyable"].First(b => (int)b["card_id"] == cardId);
				if ((int)buyable["buyed_total"] + amount <= (int)buyable["max_total"] && St.Pay(c.Me, (string)card["currency"], (int)card["price"] * amount) == null)
				{
					St.AddCards(c.Me, cardId, amount);
					buyable["buyed"] = (int)buyable["buyed"] + amount;
					buyable["buyed_total"] = (int)buyable["buyed_total"] + amount;
					ev["progress"] = (int)ev["progress"] + amount * ev["Cards"].Where(x => (int)x["card_id"] == cardId).Sum(x => (int)x["Value"]);
				}
				var data = (JObject)card.DeepClone();
				data.Merge(St.CardState(c.Me, cardId));
				return new JObject { ["data"] = new JObject { ["card"] = data, ["event"] = ev }, ["balance"] = St.Balance(c.Me) };
			});
			_s.Register(E, "getShopDayEvent", c => St.Game["shop_day_event"]);
			// Exchanges event currency for the reward of that target: the event after redeeming, or null when
			// the progress is short or no reward has that target.
			_s.Register(E, "redeemReward", c =>
			{
				var ev = Events(c.Me, "seasonal_events").FirstOrDefault(x => (int)x["id"] == c.Int(0));
				var reward = ev?["Rewards"]?.FirstOrDefault(r => (int)r["Target"] == c.Int(1));
				if (reward == null || (int)ev["progress"] < c.Int(1))
					return JValue.CreateNull();
				ev["progress"] = (int)ev["progress"] - c.Int(1);
				Grant(c.Me, (string)reward["Reward"]);
				return ev;
			});
			_s.Register(E, "getCalendarEvents", c => Events(c.Me, "calendar_events"));
			// Opens an openable door: a "premium_later" door (a missed day) only with its price paid.
			_s.Register(E, "openCalendarEntry", c =>
			{
				var calendar = Events(c.Me, "calendar_events").FirstOrDefault(x => x["Entries"].Any(en => (int)en["Id"] == c.Int(0)));
				var entry = calendar?["Entries"].First(en => (int)en["Id"] == c.Int(0));
				string failure = entry == null || (string)entry["Status"] != "openable" ? "Invalid" : null;
				if (failure == null && (string)entry["open_status"] == "premium_later")
				{
					var price = (JObject)entry["open_price"];
					bool priceUsed = c.P(1)?.Type == JTokenType.Boolean && (bool)c.P(1);
					failure = !priceUsed ? "Invalid" : St.Pay(c.Me, ((string)price["Currency"]).ToLowerInvariant(), (int)price["Price"]);
				}
				if (failure == null)
				{
					entry["Status"] = "opened";
					Grant(c.Me, (string)entry["Content"]["Reward"]);
				}
				var answer = PaymentHandler.Answer(St, c.Me, failure);
				answer["Data"] = new JObject { ["calendar"] = calendar ?? new JObject { ["Id"] = 0, ["Entries"] = new JArray() } };
				return answer;
			});

			// The user's level challenge (user.getLevelChallenge): reach levelTarget before it runs out. Asked for at start and on
			// each level-up; the level rise that reaches the target grants its rewards and notification 440
			// tells the client.
			_s.Register("user", "getLevelChallenge", c =>
			{
				var ch = (JObject)St.Game["level_challenge"];
				int level = St.Level(c.Me);
				if (!_challenges.TryGetValue(c.Me.Id, out var mine) || (long)mine["_expires"] <= State.Now)
				{
					int target = Math.Min(level + (int)ch["levels"], St.LevelXp.Length);
					_challenges[c.Me.Id] = mine = new JObject
					{
						["challengeId"] = St.NewId(), ["levelStart"] = level, ["levelTarget"] = target,
						["xpTarget"] = St.LevelXp[target - 1], ["_expires"] = State.Now + (long)ch["duration"], ["_done"] = false,
					};
				}
				var answer = (JObject)mine.DeepClone();
				answer["timeRemain"] = (long)mine["_expires"] - State.Now;
				answer["xpRemain"] = Math.Max(0, (int)mine["xpTarget"] - c.Me.Xp);
				answer.Remove("_expires");
				answer.Remove("_done");
				return answer;
			});
			St.LevelRose += u =>
			{
				if (!_challenges.TryGetValue(u.Id, out var mine) || (bool)mine["_done"] || (long)mine["_expires"] <= State.Now || St.Level(u) < (int)mine["levelTarget"])
					return;
				mine["_done"] = true;
				var rewards = (JObject)St.Game["level_challenge"]["rewards"];
				u.Premium += (int)rewards["balance_premium_gain"];
				foreach (var reward in rewards["rewards"])
					St.AddCards(u, (int)reward["value"], (int)reward["amount"]);
				St.Notify(u, 440, new JObject { ["challengeId"] = mine["challengeId"], ["rewards"] = rewards.DeepClone() });
			};

			_s.Register("social", "likeFacebookPage", c => !string.IsNullOrEmpty(c.Str(0)));
			_s.Register("social", "uploadFacebookScreenshot", c => new JObject { ["result"] = !string.IsNullOrEmpty(c.Str(0)) });

			const string V = "voting";
			_s.Register(V, "getTopList", c => Page(c, St.Users.SelectMany(u => u.Screenshots).OrderByDescending(x => (int)x["votes"])));
			_s.Register(V, "getWinnersList", c => Page(c, St.Users.SelectMany(u => u.Screenshots).Where(x => (int)x["votes"] > 0).OrderByDescending(x => (int)x["votes"])));
			_s.Register(V, "getRandomScreenshots", c => new JArray(Others(c).OrderBy(_ => _random.Next()).Take(5).Select(x => Screenshot(c, x))));
			_s.Register(V, "getRandomScreenshot", c =>
			{
				var pick = Others(c).OrderBy(_ => _random.Next()).FirstOrDefault();
				return pick == null ? new JObject { ["user_id"] = 0 } : Screenshot(c, pick);
			});
			_s.Register(V, "getScreenshot", c =>
			{
				var shot = St.UserById(c.Int(0)).Screenshots.LastOrDefault();
				return shot == null ? new JObject { ["user_id"] = 0 } : Screenshot(c, shot);
			});
			_s.Register(V, "uploadScreenshot", c =>
			{
				var shot = new JObject
				{
					["user_id"] = c.Me.Id, ["username"] = c.Me.Username, ["message"] = c.Str(1) ?? "", ["votes"] = 0,
					["date"] = (double)State.Now, ["voters"] = new JArray(),
				};
				c.Me.Screenshots.Clear();
				c.Me.Screenshots.Add(shot);
				return new JObject { ["result"] = true, ["data"] = Screenshot(c, shot) };
			});
			_s.Register(V, "voteScreenshot", c =>
			{
				var shot = St.UserById(c.Int(0)).Screenshots.LastOrDefault();
				if (shot != null && !shot["voters"].Any(v => (int)v == c.Me.Id))
				{
					shot["votes"] = (int)shot["votes"] + c.Int(1, 1);
					((JArray)shot["voters"]).Add(c.Me.Id);
				}
				return true;
			});
			_s.Register(V, "getRewards", c => St.Game["voting"]["rewards"]);
			_s.Register(V, "getNextRestart", c => St.Game["voting"]["next_restart"]);
			_s.Register(V, "getTopic", c => new JObject { ["topic"] = St.Game["voting"]["topic"] });
		}

		private static JObject Bargain(JObject b) => new JObject
		{
			["Id"] = b["Id"], ["card_id"] = b["card_id"], ["faktor"] = b["faktor"], ["new"] = true,
			["timer_delta_time"] = b["duration"], ["next_bargain_delta_time"] = b["duration"],
		};

		private System.Collections.Generic.IEnumerable<JObject> Others(Call c) =>
			St.Users.Where(u => u != c.Me).SelectMany(u => u.Screenshots);

		private JArray Page(Call c, System.Collections.Generic.IEnumerable<JObject> shots) =>
			new JArray(shots.Skip(c.Int(0)).Take(c.Int(1, 20)).Select(x => Screenshot(c, x)));

		/// <summary>A screenshot as VotingUserData; the image URLs point at the CDN (a blank image unless a file is there).</summary>
		private static JObject Screenshot(Call c, JObject shot)
		{
			string url = c.BaseUrl + "assets/voting/screenshots/" + shot["user_id"];
			return new JObject
			{
				["user_id"] = shot["user_id"], ["username"] = shot["username"], ["message"] = shot["message"], ["votes"] = shot["votes"],
				["date"] = shot["date"], ["voted"] = shot["voters"].Any(v => (int)v == c.User?.Id),
				["imageData"] = url + ".png", ["thumbnailData"] = url + "_thumb.png", ["shareUrl"] = url + ".png",
			};
		}

		/// <summary>The user's own copy of a list of game.json (seasonal_events, calendar_events).</summary>
		private JArray Events(User u, string list)
		{
			string key = u.Id + list;
			if (!_events.TryGetValue(key, out var events))
				_events[key] = events = (JArray)St.Game[list].DeepClone();
			return events;
		}

		/// <summary>Grants a season or calendar reward "type:value": a card, money or premium (boosters live with the Booster handler).</summary>
		private void Grant(User u, string reward)
		{
			var parts = reward.Split(':');
			int value = int.Parse(parts[1]);
			if (parts[0] == "card")
				St.AddCards(u, value, 1);
			else if (parts[0] == "money")
				u.Money += value;
			else if (parts[0] == "premium")
				u.Premium += value;
		}
	}
}
