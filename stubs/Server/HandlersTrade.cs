// Stand-in for the backend's card trading: "trade" (slots, offers) and the trade payments of
// "Payment" (insertTradeOffer, acceptTradeOffer, accelerateTradeSlot).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	/// <summary>
	/// An offer puts one card of its owner into escrow (out of the library) in one of the owner's
	/// trade slots, asking for another card (or any card). Accepting swaps the two cards.
	/// </summary>
	public class TradeHandler
	{
		private readonly GameServer _server;
		private State State => _server.State;

		public TradeHandler(GameServer server) { _server = server; }

		public void Register()
		{
			_server.Register("trade", "getTradeSlots", c => new JArray(c.Me.TradeSlots.Select(Slot)));
			_server.Register("trade", "getOffers", c =>
			{
				var wanted = (c.Param(3) as JArray)?.Select(t => (int)t).ToList();
				var mine = (c.Param(4) as JArray)?.Select(t => (int)t).ToList();
				var offers = State.Offers.Where(o => (int)o["user_id"] != c.Me.Id
					&& ((int?)o["friend_id"] ?? -1) is var f && (f == -1 || f == c.Me.Id)
					&& (wanted == null || wanted.Count == 0 || wanted.Contains((int)o["offer_card"]))
					&& (mine == null || mine.Count == 0 || o["request_card"].Type == JTokenType.Null || mine.Contains((int)o["request_card"]))
					&& (c.Param(1)?.Value<bool>() != true || (int?)o["friend_id"] == c.Me.Id)
					&& (c.Param(2)?.Value<bool>() != true || o["request_card"].Type != JTokenType.Null));
				if (c.Param(0)?.Value<bool>() != true)
					return new JArray(offers.Select(Offer));
				// Group mode: one entry per offered/requested pair, without an offer id (trade_id 0).
				return new JArray(offers.GroupBy(o => (string)o["offer_card"] + ":" + (string)o["request_card"]).Select(g =>
				{
					var entry = Offer(g.First());
					entry["Id"] = 0;
					entry["trade_id"] = 0;
					entry["Amount"] = g.Count();
					return entry;
				}));
			});
			_server.Register("trade", "getInsertPrice", c => new JObject { ["Price"] = State.Game["trade_insert_price"], ["Identifier"] = State.Game["trade_insert_price"]["Identifier"] });
			_server.Register("trade", "cancelOffer", c =>
			{
				var offer = TakeOffer(c.Int(0), o => (int)o["user_id"] == c.Me.Id);
				State.AddCards(c.Me, (int)offer["offer_card"], 1);
				return State.CardState(c.Me, (int)offer["offer_card"]);
			});
			_server.Register("trade", "declineOffer", c =>
			{
				var offer = TakeOffer(c.Int(0), o => (int?)o["friend_id"] == c.Me.Id);
				var owner = State.UserById((int)offer["user_id"]);
				State.AddCards(owner, (int)offer["offer_card"], 1);
				State.Notify(owner, 113, new JObject { ["offered_card"] = offer["offer_card"], ["requested_card"] = offer["request_card"], ["username"] = c.Me.Username });
				return true;
			});

			_server.Register("Payment", "insertTradeOffer", c =>
			{
				int offerCard = c.Int(0), requestCard = c.Int(1), friendId = c.Int(4, -1);
				var u = c.Me;
				var match = State.Offers.FirstOrDefault(o => (int)o["user_id"] != u.Id && (requestCard == 0 || (int)o["offer_card"] == requestCard)
					&& (o["request_card"].Type == JTokenType.Null || (int)o["request_card"] == offerCard)
					&& (friendId == -1 || (int)o["user_id"] == friendId));
				var slot = u.TradeSlots.FirstOrDefault(s => (string)s["Identifier"] == c.Str(2) && s["offer_id"].Type == JTokenType.Null && (long)s["_busy_until"] <= State.Now)
					?? u.TradeSlots.FirstOrDefault(s => s["offer_id"].Type == JTokenType.Null && (long)s["_busy_until"] <= State.Now);
				string failure = State.CountOf(u, offerCard) < 1 || match == null && (slot == null || c.Param(5)?.Value<bool>() == true) ? "Invalid" : null;
				var price = State.Game["trade_insert_price"];
				failure ??= State.Pay(u, ((string)price["Currency"]).ToLowerInvariant(), (int)price["Price"]);
				if (failure != null)
					return PaymentHandler.Answer(State, u, failure);
				State.AddCards(u, offerCard, -1);
				if (match != null)
				{
					State.Offers.Remove(match);
					return Traded(u, match, offerCard);
				}
				var offer = new JObject { ["Id"] = State.NewId(), ["user_id"] = u.Id, ["offer_card"] = offerCard, ["friend_id"] = friendId };
				offer["request_card"] = requestCard == 0 ? JValue.CreateNull() : requestCard;
				State.Offers.Add(offer);
				slot["offer_id"] = offer["Id"];
				if (friendId != -1)
					State.Notify(State.UserById(friendId), 112, new JObject { ["offer_card"] = offerCard, ["request_card"] = requestCard, ["friend"] = new JObject { ["username"] = u.Username } });
				return PaymentHandler.Answer(State, u, null, new JObject { ["Data"] = new JObject { ["traded"] = false, ["lost_card"] = State.CardState(u, offerCard) } });
			});
			_server.Register("Payment", "acceptTradeOffer", c =>
			{
				var offer = State.Offers.FirstOrDefault(o => (int)o["Id"] == c.Int(0));
				int give = offer == null ? 0 : offer["request_card"].Type == JTokenType.Null ? c.Int(2) : (int)offer["request_card"];
				var slot = c.Me.TradeSlots.FirstOrDefault(s => (string)s["Identifier"] == c.Str(3)) ?? c.Me.TradeSlots.FirstOrDefault();
				if (offer == null || State.CountOf(c.Me, give) < 1 || slot != null && (long)slot["_busy_until"] > State.Now)
					return PaymentHandler.Answer(State, c.Me, "Invalid");
				State.Offers.Remove(offer);
				State.AddCards(c.Me, give, -1);
				if (slot != null)
				{
					slot["_busy_until"] = State.Now + (int)State.Game["trade_slot_cooldown"];
					// The slot shows the trade it cools down from (state "accepted").
					slot["_trade"] = new JObject { ["Id"] = offer["Id"], ["offer_card"] = give, ["request_card"] = offer["offer_card"], ["friend_id"] = -1, ["user_id"] = offer["user_id"], ["State"] = "accepted" };
				}
				return Traded(c.Me, offer, give);
			});
			_server.Register("Payment", "accelerateTradeSlot", c =>
			{
				var slot = c.Me.TradeSlots.First(s => (int)s["Id"] == c.Int(0));
				double minutes = Math.Ceiling(Math.Max(0, (long)slot["_busy_until"] - State.Now) / 60.0);
				int cost = (int)Math.Ceiling(State.Const("trade_slot_accelerate_fac") * Math.Pow(minutes, State.Const("trade_slot_accelerate_pow")));
				string failure = State.Pay(c.Me, "premium", cost);
				if (failure == null)
					slot["_busy_until"] = 0L;
				return PaymentHandler.Answer(State, c.Me, failure, new JObject { ["Data"] = Slot(slot) });
			});
		}

		/// <summary>The swap: the user already gave <paramref name="given"/>; the offer's owner gets it and the user gets the offered card.</summary>
		private JObject Traded(User u, JObject offer, int given)
		{
			var owner = State.UserById((int)offer["user_id"]);
			int gained = (int)offer["offer_card"];
			State.AddCards(u, gained, 1);
			State.AddCards(owner, given, 1);
			foreach (var s in owner.TradeSlots.Where(s => (int?)s["offer_id"] == (int)offer["Id"]))
				s["offer_id"] = JValue.CreateNull();
			State.Notify(owner, 110, new JObject { ["lost_card"] = gained, ["gained_card"] = given, ["friend"] = new JObject { ["username"] = u.Username } });
			foreach (var trader in new[] { u, owner })
				trader.Count("trades", 1);
			var data = new JObject { ["traded"] = true, ["lost_card"] = State.OwnedCard(u, given), ["gained_card"] = State.OwnedCard(u, gained) };
			return PaymentHandler.Answer(State, u, null, new JObject { ["Data"] = data });
		}

		private JObject TakeOffer(int id, Func<JObject, bool> allowed)
		{
			var offer = State.Offers.FirstOrDefault(o => (int)o["Id"] == id && allowed(o)) ?? throw new RpcException(-32602, "no such offer " + id);
			State.Offers.Remove(offer);
			foreach (var s in State.Users.SelectMany(u => u.TradeSlots).Where(s => (int?)s["offer_id"] == id))
				s["offer_id"] = JValue.CreateNull();
			return offer;
		}

		/// <summary>An offer as getOffers lists it: trade_id is the offer, offer_id/request_id are card ids (request_id null = any card); State "new" while it waits.</summary>
		private JObject Offer(JObject o)
		{
			var owner = State.UserById((int)o["user_id"]);
			return new JObject
			{
				["Id"] = o["Id"], ["trade_id"] = o["Id"], ["offer_id"] = o["offer_card"], ["request_id"] = o["request_card"], ["user_id"] = owner.Id,
				["Username"] = owner.Username, ["IsPersonalOffer"] = (int?)o["friend_id"] > 0, ["State"] = "new", ["Amount"] = 1, ["ExpirationDeltaTime"] = 86400,
			};
		}

		/// <summary>A slot: Id, Identifier, OccupiedDeltaTime (cooldown seconds), Price, and its offer's fields when it holds one (Username: the partner).</summary>
		private JObject Slot(JObject s)
		{
			var o = new JObject
			{
				["Id"] = s["Id"], ["Identifier"] = s["Identifier"], ["Price"] = State.Game["trade_insert_price"],
				["OccupiedDeltaTime"] = Math.Max(0, (long)s["_busy_until"] - State.Now),
			};
			var offer = State.Offers.FirstOrDefault(x => (int?)s["offer_id"] == (int)x["Id"])
				?? ((long)s["_busy_until"] > State.Now ? s["_trade"] as JObject : null);
			if (offer != null)
			{
				o.Merge(Offer(offer));
				o["Id"] = s["Id"];
				o["trade_id"] = offer["Id"];
				o["State"] = offer["State"] ?? "new";
				// The own offer names its partner: the friend it is made to, none for an offer to anyone.
				o["Username"] = (int?)offer["friend_id"] > 0 ? State.UserById((int)offer["friend_id"]).Username : null;
				o["offer_card"] = new JObject { ["card_id"] = offer["offer_card"] };
				if (offer["request_card"].Type != JTokenType.Null)
					o["request_card"] = new JObject { ["card_id"] = offer["request_card"] };
			}
			return o;
		}
	}
}
