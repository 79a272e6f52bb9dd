// Stand-in for the backend's "bargain", "events", "seasonalEvents", "voting" and "social" services.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	public class EventHandlers
	{
		private readonly GameServer _server;
		private readonly Random _random = new Random();
		private State State => _server.State;
		/// <summary>Per user: the seasonal events and calendars (game.json), with their progress and opened doors.</summary>
		private readonly Dictionary<string, JArray> _events = new Dictionary<string, JArray>();
		private readonly Dictionary<int, JObject> _challenges = new Dictionary<int, JObject>();

		public EventHandlers(GameServer server) { _server = server; }

		public void Register()
		{
			// Bargains follow each other for "duration" seconds from the server's start.
			var bargain = (JObject)State.Game["bargain"];
			bargain["_epoch"] = State.Now;
			bargain["_bought"] = new JObject();
			_server.Register("bargain", "getCurrentBargain", c => Bargain(c.Me, bargain));
			_server.Register("bargain", "buyBargain", c =>
			{
				var card = State.Card((int)bargain["card_id"]);
				int amount = Math.Max(1, c.Int(0, 1));
				// Rounded as the client rounds the price it checks (to even).
				int price = (int)Math.Round((int)card["price"] * amount * (float)bargain["faktor"]);
				string period = BargainPeriod(bargain).ToString();
				if (State.Pay(c.Me, (string)card["currency"], price) == null)
				{
					State.AddCards(c.Me, (int)card["id"], amount);
					bargain["_bought"][c.Me.Id + "_" + period] = true;
				}
				return new JObject { ["balance"] = State.Balance(c.Me), ["data"] = State.OwnedCard(c.Me, (int)card["id"]) };
			});

			// Mini events' times in data are seconds from the server's start; the current ones are sent
			// with their start and end as deltas from now.
			foreach (JObject ev in State.Game["mini_events"])
			{
				ev["_start"] = State.Now + (long)ev["start"];
				ev["_end"] = State.Now + (long)ev["end"];
			}
			_server.Register("events", "getCurrentEvents", c => new JArray(CurrentMiniEvents(State).Select(ev => new JObject
			{
				["Id"] = ev["Id"], ["Name"] = ev["Name"], ["Group"] = ev["Group"], ["Value"] = ev["Value"], ["Value2"] = ev["Value2"],
				["StartDeltaTime"] = (long)ev["_start"] - State.Now, ["EndDeltaTime"] = (long)ev["_end"] - State.Now,
			})));

			const string SeasonalEventsService = "seasonalEvents";
			_server.Register(SeasonalEventsService, "getSeasonalEvents", c => new JArray(Events(c.Me, "seasonal_events").Select(Buyable)));
			_server.Register(SeasonalEventsService, "getSeasonalEventProgress", c => Buyable(Events(c.Me, "seasonal_events").FirstOrDefault()));
			_server.Register(SeasonalEventsService, "buySeasonalEvent", c =>
			{
				int cardId = c.Int(0), amount = Math.Max(1, c.Int(1, 1));
				var ev = Events(c.Me, "seasonal_events").FirstOrDefault(x => x["buyable"].Any(b => (int)b["card_id"] == cardId)) ?? throw new RpcException(-32602, "card " + cardId + " is in no seasonal event");
				var card = State.Card(cardId);
				var buyable = ev["buyable"].First(b => (int)b["card_id"] == cardId);
				if ((int)buyable["buyed_total"] + amount <= (int)buyable["max_total"] && (int)buyable["buyed"] + amount <= (int)buyable["max"] && State.Pay(c.Me, (string)card["currency"], (int)card["price"] * amount) == null)
				{
					State.AddCards(c.Me, cardId, amount);
					buyable["buyed"] = (int)buyable["buyed"] + amount;
					buyable["buyed_total"] = (int)buyable["buyed_total"] + amount;
					ev["progress"] = (int)ev["progress"] + amount * ev["Cards"].Where(x => (int)x["card_id"] == cardId).Sum(x => (int)x["Value"]);
				}
				return new JObject { ["data"] = new JObject { ["card"] = State.OwnedCard(c.Me, cardId), ["event"] = Buyable(ev) }, ["balance"] = State.Balance(c.Me) };
			});
			// The sale's times in data are seconds from the server's start; they are kept as absolute times.
			var sale = (JObject)State.Game["shop_day_event"];
			foreach (var key in new[] { "start", "end", "pay_start", "pay_end" })
				sale["_" + key] = State.Now + (long)sale[key];
			sale["_users"] = new JObject();
			_server.Register(SeasonalEventsService, "getShopDayEvent", c => ShopDay(c.Me, sale));
			// Exchanges event currency for the reward of that target: the event after redeeming, or null when
			// the progress is short or no reward has that target.
			_server.Register(SeasonalEventsService, "redeemReward", c =>
			{
				var ev = Events(c.Me, "seasonal_events").FirstOrDefault(x => (int)x["id"] == c.Int(0));
				var reward = ev?["Rewards"]?.FirstOrDefault(r => (int)r["Target"] == c.Int(1));
				if (reward == null || (int)ev["progress"] < c.Int(1))
					return JValue.CreateNull();
				ev["progress"] = (int)ev["progress"] - c.Int(1);
				Grant(c.Me, (string)reward["Reward"]);
				return Buyable(ev);
			});
			_server.Register(SeasonalEventsService, "getCalendarEvents", c => Events(c.Me, "calendar_events"));
			// Opens an openable door: a "premium_later" door (a missed day) only with its price paid.
			_server.Register(SeasonalEventsService, "openCalendarEntry", c =>
			{
				var calendar = Events(c.Me, "calendar_events").FirstOrDefault(x => x["Entries"].Any(en => (int)en["Id"] == c.Int(0)));
				var entry = calendar?["Entries"].First(en => (int)en["Id"] == c.Int(0));
				string failure = entry == null || (string)entry["Status"] != "openable" ? "Invalid" : null;
				if (failure == null && (string)entry["open_status"] == "premium_later")
				{
					var price = (JObject)entry["open_price"];
					bool priceUsed = c.Param(1)?.Type == JTokenType.Boolean && (bool)c.Param(1);
					failure = !priceUsed ? "Invalid" : State.Pay(c.Me, ((string)price["Currency"]).ToLowerInvariant(), (int)price["Price"]);
				}
				if (failure == null)
				{
					entry["Status"] = "opened";
					Grant(c.Me, (string)entry["Content"]["Reward"]);
				}
				var answer = PaymentHandler.Answer(State, c.Me, failure);
				answer["Data"] = new JObject { ["calendar"] = calendar ?? new JObject { ["Id"] = 0, ["Entries"] = new JArray() } };
				return answer;
			});

			// The user's level challenge (user.getLevelChallenge): reach levelTarget before it runs out. Asked for at start and on
			// each level-up; the level rise that reaches the target grants its rewards and notification 440
			// tells the client.
			_server.Register("user", "getLevelChallenge", c =>
			{
				var ch = (JObject)State.Game["level_challenge"];
				int level = State.Level(c.Me);
				if (!_challenges.TryGetValue(c.Me.Id, out var mine) || (long)mine["_expires"] <= State.Now)
				{
					int target = Math.Min(level + (int)ch["levels"], State.LevelXp.Length);
					_challenges[c.Me.Id] = mine = new JObject
					{
						["challengeId"] = State.NewId(), ["levelStart"] = level, ["levelTarget"] = target,
						["xpTarget"] = State.LevelXp[target - 1], ["_expires"] = State.Now + (long)ch["duration"], ["_done"] = false,
					};
				}
				var answer = (JObject)mine.DeepClone();
				answer["timeRemain"] = (long)mine["_expires"] - State.Now;
				answer["xpRemain"] = Math.Max(0, (int)mine["xpTarget"] - c.Me.Xp);
				answer.Remove("_expires");
				answer.Remove("_done");
				return answer;
			});
			State.LevelRose += u =>
			{
				if (!_challenges.TryGetValue(u.Id, out var mine) || (bool)mine["_done"] || (long)mine["_expires"] <= State.Now || State.Level(u) < (int)mine["levelTarget"])
					return;
				mine["_done"] = true;
				var rewards = (JObject)State.Game["level_challenge"]["rewards"];
				u.Premium += (int)rewards["balance_premium_gain"];
				foreach (var reward in rewards["rewards"])
					State.AddCards(u, (int)reward["value"], (int)reward["amount"]);
				State.Notify(u, 440, new JObject { ["challengeId"] = mine["challengeId"], ["rewards"] = rewards.DeepClone() });
			};

			_server.Register("social", "likeFacebookPage", c => !string.IsNullOrEmpty(c.Str(0)));
			_server.Register("social", "uploadFacebookScreenshot", c => new JObject { ["result"] = !string.IsNullOrEmpty(c.Str(0)) });

			// Voting rounds last "round" seconds from the server's start. Each voting call first ends a round
			// whose time is up: the best screenshots win the premium of "rewards" (by place, notification
			// 160), become the winners list, and a new round starts without screenshots.
			const string VotingService = "voting";
			var voting = (JObject)State.Game["voting"];
			voting["_end"] = State.Now + (long)voting["round"];
			voting["_winners"] = new JArray();
			void Register(string method, Func<Call, JToken> handler) => _server.Register(VotingService, method, c => { EndVotingRound(voting); return handler(c); });
			Register("getTopList", c => Page(c, State.Users.SelectMany(u => u.Screenshots).OrderByDescending(x => (int)x["votes"])));
			Register("getWinnersList", c => Page(c, voting["_winners"].Cast<JObject>()));
			Register("getRandomScreenshots", c => new JArray(Others(c).OrderBy(_ => _random.Next()).Take(5).Select(x => Screenshot(c, x))));
			Register("getRandomScreenshot", c =>
			{
				var pick = Others(c).OrderBy(_ => _random.Next()).FirstOrDefault();
				return pick == null ? new JObject { ["user_id"] = 0 } : Screenshot(c, pick);
			});
			Register("getScreenshot", c =>
			{
				var shot = State.UserById(c.Int(0)).Screenshots.LastOrDefault();
				return shot == null ? new JObject { ["user_id"] = 0 } : Screenshot(c, shot);
			});
			Register("uploadScreenshot", c =>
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
			Register("voteScreenshot", c =>
			{
				var shot = State.UserById(c.Int(0)).Screenshots.LastOrDefault();
				if (shot != null && !shot["voters"].Any(v => (int)v == c.Me.Id))
				{
					shot["votes"] = (int)shot["votes"] + c.Int(1, 1);
					((JArray)shot["voters"]).Add(c.Me.Id);
				}
				return true;
			});
			Register("getRewards", c => voting["rewards"]);
			// The round's end (unix time): the same number for the whole round.
			Register("getNextRestart", c => voting["_end"]);
			Register("getTopic", c => new JObject { ["topic"] = voting["topic"] });
		}

		/// <summary>
		/// The shop-day sale as VOBlackFriday for the user: its times as deltas from now and the premium the
		/// user spent since the sale began (or since the user first asked during it). Once the pay time is
		/// reached the cash back (the tier's percent of that amount) is credited once, with notification 236.
		/// </summary>
		private JObject ShopDay(User u, JObject sale)
		{
			long now = State.Now;
			float spent = u.Statistics.GetValueOrDefault("premium_spent");
			var mine = (JObject)sale["_users"][u.Id.ToString()];
			if (mine == null && now >= (long)sale["_start"] && now < (long)sale["_end"])
				sale["_users"][u.Id.ToString()] = mine = new JObject { ["baseline"] = spent, ["paid"] = false };
			int amount = mine == null ? 0 : (int)(Math.Min(spent, (float)(mine["spent_at_end"] ?? spent)) - (float)mine["baseline"]);
			if (mine != null && now >= (long)sale["_end"] && mine["spent_at_end"] == null)
				mine["spent_at_end"] = spent;
			if (mine != null && now >= (long)sale["_pay_start"] && !(bool)mine["paid"])
			{
				var tiers = sale["payback"].OrderBy(t => (int)t["Amount"]).ToList();
				var tier = tiers.LastOrDefault(t => (int)t["Amount"] <= amount) ?? tiers.FirstOrDefault();
				int back = tier == null ? 0 : amount * (int)tier["Payback"] / 100;
				mine["paid"] = true;
				if (back > 0)
				{
					u.Premium += back;
					State.Notify(u, 236, new JObject { ["amount"] = back, ["type"] = sale["type"] });
				}
			}
			return new JObject
			{
				["type"] = sale["type"], ["amount"] = amount, ["payback"] = sale["payback"], ["ColorLocaIdentifier"] = sale["ColorLocaIdentifier"],
				["startDeltaTime"] = Math.Max(0, (long)sale["_start"] - now), ["endDeltaTime"] = Math.Max(0, (long)sale["_end"] - now),
				["startPayDeltaTime"] = Math.Max(0, (long)sale["_pay_start"] - now), ["endPayDeltaTime"] = Math.Max(0, (long)sale["_pay_end"] - now),
				["isActive"] = now >= (long)sale["_start"] && now < (long)sale["_end"],
			};
		}

		private void EndVotingRound(JObject voting)
		{
			if (State.Now < (long)voting["_end"])
				return;
			var ranked = State.Users.SelectMany(u => u.Screenshots).Where(x => (int)x["votes"] > 0).OrderByDescending(x => (int)x["votes"]).ToList();
			var rewards = voting["rewards"].Select(r => (int)r).ToList();
			for (int place = 0; place < ranked.Count && place < rewards.Count; place++)
			{
				var winner = State.UserById((int)ranked[place]["user_id"]);
				winner.Premium += rewards[place];
				State.Notify(winner, 160, new JObject { ["position"] = place + 1, ["amount"] = rewards[place] });
			}
			voting["_winners"] = new JArray(ranked.Take(rewards.Count));
			foreach (var u in State.Users)
				u.Screenshots.Clear();
			while ((long)voting["_end"] <= State.Now)
				voting["_end"] = (long)voting["_end"] + (long)voting["round"];
		}

		private static IEnumerable<JObject> CurrentMiniEvents(State st) =>
			st.Game["mini_events"].Cast<JObject>().Where(ev => ev["_start"] != null && (long)ev["_start"] <= State.Now && State.Now < (long)ev["_end"]);

		/// <summary>
		/// The XP factor of a current "enclosure_set_animal_xp_factor" mini event (Value: the enclosure type,
		/// Value2: the factor) for an animal in an enclosure of that type; 1 without one.
		/// </summary>
		public static float AnimalXpFactor(State st, User u, JObject animal)
		{
			var enclosure = u.Objects["enclosures"].FirstOrDefault(e => (int?)e["id"] == (int?)animal["enclosure_instance_id"]);
			if (enclosure == null)
				return 1f;
			int type = (int)st.Prototype("enclosures", (int)enclosure["prototype_id"])["enclosure_types"];
			var ev = CurrentMiniEvents(st).FirstOrDefault(e => (string)e["Name"] == "enclosure_set_animal_xp_factor" && (float)e["Value"] == type);
			return ev == null ? 1f : (float)ev["Value2"];
		}

		private static long BargainPeriod(JObject b) => (State.Now - (long)b["_epoch"]) / (long)b["duration"];

		/// <summary>The current bargain as VOBargain: its time left; "new" until the player bought it.</summary>
		private static JObject Bargain(User u, JObject b)
		{
			long period = BargainPeriod(b);
			long left = (long)b["_epoch"] + (period + 1) * (long)b["duration"] - State.Now;
			return new JObject
			{
				["Id"] = (int)b["Id"] + period, ["card_id"] = b["card_id"], ["faktor"] = b["faktor"],
				["new"] = b["_bought"][u.Id + "_" + period] == null, ["timer_delta_time"] = left, ["next_bargain_delta_time"] = left,
			};
		}

		private IEnumerable<JObject> Others(Call c) =>
			State.Users.Where(u => u != c.Me).SelectMany(u => u.Screenshots);

		private JArray Page(Call c, IEnumerable<JObject> shots) =>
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
				_events[key] = events = (JArray)State.Game[list].DeepClone();
			return events;
		}

		/// <summary>The event as the client reads it: "buyable" lists the cards left to buy (in the interval, "max", and in all, "max_total").</summary>
		private static JToken Buyable(JToken ev)
		{
			if (ev == null)
				return null;
			var answer = ev.DeepClone();
			answer["buyable"] = new JArray(ev["buyable"].Where(b => (int)b["buyed"] < (int)b["max"] && (int)b["buyed_total"] < (int)b["max_total"]).Select(b => b.DeepClone()));
			return answer;
		}

		/// <summary>Grants a season or calendar reward "type:value": a card, money or premium (boosters live with the Booster handler).</summary>
		private void Grant(User u, string reward)
		{
			var parts = reward.Split(':');
			int value = int.Parse(parts[1]);
			if (parts[0] == "card")
				State.AddCards(u, value, 1);
			else if (parts[0] == "money")
				u.Money += value;
			else if (parts[0] == "premium")
				u.Premium += value;
		}
	}
}
