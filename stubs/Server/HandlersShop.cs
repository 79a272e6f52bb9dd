// Stand-in for the backend's "Shop" (card catalog and library) and "Payment" services (purchases
// paid from the in-game balance; no real-money billing here).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	public class ShopHandler
	{
		private readonly GameServer _server;
		private State State => _server.State;

		public ShopHandler(GameServer server) { _server = server; }

		public void Register()
		{
			const string Service = "Shop";
			_server.Register(Service, "getAllCards", c => new JObject { ["Cards"] = State.Cards });
			_server.Register(Service, "getLibraryCards", c => new JObject
			{
				["Library"] = new JArray(c.Me.Library.Select(p => new JObject
				{
					["id"] = p.Key, ["count"] = p.Value.Count, ["last_action"] = p.Value.LastAction, ["xp_count"] = p.Value.XpCount,
					["built"] = c.Me.Objects.Values.Any(l => l.Any(o => (int?)o["_card"] == p.Key)),
					["man_unlocked"] = c.Me.UnlockedCards.Contains(p.Key),
				})),
				["unlocked_cards"] = new JArray(c.Me.UnlockedCards),
			});
			_server.Register(Service, "sellCard", c => Remove(c, (card, amount) => c.Me.Money += (int)card["normalized"] * amount, false));
			_server.Register(Service, "releaseCard", c => Remove(c, null, true));
			_server.Register(Service, "trashCard", c =>
			{
				State.AddCards(c.Me, c.Int(0), -Math.Max(1, c.Int(1, 1)));
				return State.CardState(c.Me, c.Int(0));
			});
			_server.Register(Service, "getUnlockCardPrice", c => State.Game["unlock_card_price"]);
		}

		/// <summary>Sale or release: only cards the player holds leave the library.</summary>
		private JToken Remove(Call c, Action<JObject, int> pay, bool release)
		{
			int cardId = c.Int(0), amount = Math.Max(1, c.Int(1, 1));
			var card = State.Card(cardId);
			bool ok = State.CountOf(c.Me, cardId) >= amount;
			var answer = new JObject { ["Success"] = ok };
			if (ok)
			{
				State.AddCards(c.Me, cardId, -amount);
				pay?.Invoke(card, amount);
				if (release)
				{
					answer["granted_xp"] = State.GrantXp(c.Me, (int)card["placement_xp"] * amount);
					c.Me.Count("releases", amount);
				}
			}
			answer["Card"] = State.CardState(c.Me, cardId);
			return answer;
		}
	}

	public class PaymentHandler
	{
		private readonly GameServer _s;
		private State St => _s.State;

		public PaymentHandler(GameServer server) { _s = server; }

		/// <summary>A PaymentResponse: Result "Success" or "Failed" with error_reason, and the balance after the call.</summary>
		public static JObject Answer(State st, User u, string failure, JObject extra = null)
		{
			var o = new JObject { ["Result"] = failure == null ? "Success" : "Failed", ["Balance"] = st.Balance(u), ["Detail"] = failure ?? "" };
			if (failure != null)
				o["error_reason"] = failure;
			if (extra != null && failure == null)
				o.Merge(extra);
			return o;
		}

		public void Register()
		{
			const string S = "Payment";
			_s.Register(S, "getBuyOptions", c => St.BuyOptions);
			_s.Register(S, "exchangeMoney", c =>
			{
				int premium = c.Int(0);
				string failure = premium <= 0 ? "Invalid" : St.Pay(c.Me, "premium", premium);
				if (failure == null)
					c.Me.Money += (int)(premium * St.Const("premium_to_dollar_factor"));
				return Answer(St, c.Me, failure);
			});
			_s.Register(S, "expandPark", c =>
			{
				var option = St.BuyOption(c.Str(0));
				var park = c.Me.Park;
				string failure = St.Level(c.Me) < (int)option["min_level"] ? "Level" : St.Pay(c.Me, (string)option["currency"], (int)option["price"]);
				if (failure == null)
				{
					int size = (int)St.Game["expansion_size"];
					switch (c.Str(1))
					{
						case "nw": park["cell_x"] = (int)park["cell_x"] - size; park["cell_width"] = (int)park["cell_width"] + size; break;
						case "ne": park["cell_y"] = (int)park["cell_y"] - size; park["cell_height"] = (int)park["cell_height"] + size; break;
						default: park["cell_width"] = (int)park["cell_width"] + size; break;
					}
					park["Expansions"] = (int)park["Expansions"] + 1;
					c.Me.Statistics["zoo_extensions"] = (int)park["Expansions"];
				}
				return Answer(St, c.Me, failure, new JObject { ["data"] = St.ParkOf(c.Me) });
			});
			_s.Register(S, "rechargeEnclosureObject", c =>
			{
				var o = c.Me.Objects["EnclosureObjects"].FirstOrDefault(x => (int)x["id"] == c.Int(0));
				if (o == null)
					return Answer(St, c.Me, "Invalid");
				var proto = St.Prototype("enclosureObjects", (int)o["prototype_id"]);
				string failure = St.Pay(c.Me, (string)proto["recharge_currency"], (int)proto["recharge_price"]);
				if (failure == null)
					o["charges"] = proto["charges"];
				return Answer(St, c.Me, failure, new JObject { ["Data"] = o.DeepClone() });
			});
			_s.Register(S, "buyCard", c => Buy(c, c.Me, c.Int(1, 1)));
			_s.Register(S, "buyGiftCardForFriend", c => Buy(c, St.UserById(c.Int(1)), c.Int(2, 1)));
			_s.Register(S, "unlockCard", c =>
			{
				int cardId = c.Int(0);
				var card = St.Card(cardId);
				var basePrice = (JObject)St.Game["unlock_card_price"];
				// The client's CardManager.CalcUnlockPriceForCard, so both ask the same price.
				double steps = Math.Max(Math.Ceiling(((int)card["level"] - St.Level(c.Me)) / St.Const("unlock_shop_card_level_cap")) * St.Const("unlock_shop_card_level_cap_linear_increase"), 1);
				int price = (int)((int)basePrice["Price"] + Math.Pow(steps, St.Const("unlock_shop_card_level_cap_exponential_increase")));
				string failure = c.Me.UnlockedCards.Contains(cardId) ? "Invalid" : St.Pay(c.Me, (string)basePrice["Currency"], price);
				if (failure == null)
					c.Me.UnlockedCards.Add(cardId);
				return Answer(St, c.Me, failure, new JObject { ["Data"] = new JObject { ["Card"] = St.CardState(c.Me, cardId) } });
			});
		}

		/// <summary>Checks level and balance; the cards land in the receiver's library (a gift also notifies the friend).</summary>
		private JToken Buy(Call c, User receiver, int amount)
		{
			int cardId = c.Int(0);
			var card = St.Card(cardId);
			amount = Math.Max(1, amount);
			string failure = St.Level(c.Me) < (int)card["level"] && !c.Me.UnlockedCards.Contains(cardId) ? "Level"
				: St.Pay(c.Me, (string)card["currency"], (int)card["price"] * amount);
			if (failure == null)
			{
				St.AddCards(receiver, cardId, amount);
				if (receiver != c.Me)
					St.Notify(receiver, 120, new JObject
					{
						["card"] = new JArray(Enumerable.Repeat(cardId, amount)), ["user"] = new JArray(Enumerable.Repeat(c.Me.Username, amount)),
					});
			}
			return Answer(St, c.Me, failure, new JObject { ["Data"] = St.CardState(c.Me, cardId) });
		}
	}
}
