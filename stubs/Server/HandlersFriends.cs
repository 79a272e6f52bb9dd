// Stand-in for the backend's friends features: "Friends" (friend list, invites, notes, mail,
// friend jobs, suggestions) and "Ignore" (the users a player has blocked). The second user of
// data/users.json plays the friend.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	/// <summary>
	/// Friendships are kept here: an invite is a friendship in state "Invite" until the invited
	/// player accepts it. A player does up to JobsPerDay friend jobs a day in each friend's park;
	/// finishing them gives the friend a star (notification 104), the player XP and a card choice (103).
	/// </summary>
	public class FriendsHandler
	{
		private const int JobsPerDay = 10;
		private readonly GameServer _server;
		private State State => _server.State;

		/// <summary>{Id, from, to, State ("Invite"/"Accepted"), notes {userId: text}, Created}.</summary>
		private readonly List<JObject> _friendships = new List<JObject>();
		/// <summary>Pairs "a:b" (a &lt; b) whose friendship was removed.</summary>
		private readonly HashSet<string> _removed = new HashSet<string>();
		/// <summary>{Id, from, to, Title, Data, Created, read, deleted_from, deleted_to}.</summary>
		private readonly List<JObject> _mails = new List<JObject>();
		/// <summary>Blocked user ids per user.</summary>
		private readonly Dictionary<int, List<int>> _ignores = new Dictionary<int, List<int>>();
		/// <summary>Friend jobs done: {visitor, owner, date (yyyy-MM-dd), jobs_done}.</summary>
		private readonly List<JObject> _jobs = new List<JObject>();

		public FriendsHandler(GameServer server) { _server = server; }

		public void Register()
		{
			const string FriendsService = "Friends";
			_server.Register(FriendsService, "getFriends", c =>
			{
				var list = _friendships.Where(f => Involves(f, c.Me.Id)).Select(f => Friend(c.Me, f)).ToList();
				return new JObject
				{
					["offset"] = 0, ["total"] = list.Count, ["friend_jobs"] = list.Where(f => (string)f["State"] == "Accepted").Sum(f => (int)f["jobs_open"]),
					["data"] = new JArray(list),
				};
			});
			_server.Register(FriendsService, "getBuddies", c => new JObject
			{
				["friends"] = new JArray(Accepted(c.Me.Id).Select(f => Other(f, c.Me.Id)).Select(o => new JObject
				{
					["Id"] = o.Id, ["UserId"] = o.Id, ["Level"] = State.Level(o), ["trading_possible"] = true, ["username"] = o.Username, ["avatar_id"] = 0,
				})),
			});
			_server.Register(FriendsService, "getStars", c => c.Me.Statistics.GetValueOrDefault("friend_stars"));
			_server.Register(FriendsService, "validateInvite", c =>
			{
				var (state, other) = Validate(c.Me, c.Str(0));
				return new JObject { ["IsEmail"] = false, ["Username"] = other?.Username ?? c.Str(0), ["State"] = state, ["Email"] = "" };
			});
			_server.Register(FriendsService, "createInviteByUsername", c =>
			{
				var (state, other) = Validate(c.Me, c.Str(0));
				if (state != "New" && state != "Deleted")
					return false;
				var f = new JObject { ["Id"] = State.NewId(), ["from"] = c.Me.Id, ["to"] = other.Id, ["State"] = "Invite", ["notes"] = new JObject(), ["Created"] = DateTime.UtcNow };
				_friendships.Add(f);
				_removed.Remove(Pair(c.Me.Id, other.Id));
				State.Notify(other, 100, new JObject { ["username"] = c.Me.Username, ["user_level"] = State.Level(c.Me).ToString(), ["id"] = f["Id"] });
				return true;
			});
			_server.Register(FriendsService, "acceptInvite", c =>
			{
				var f = _friendships.FirstOrDefault(x => (int)x["Id"] == c.Int(0) && (int)x["to"] == c.Me.Id && (string)x["State"] == "Invite");
				if (f == null)
					return new JObject { ["Success"] = false, ["Reason"] = "Deleted" };
				if (Accepted(c.Me.Id).Count() >= MaxFriends)
					return new JObject { ["Success"] = false, ["Reason"] = "Amount" };
				f["State"] = "Accepted";
				State.Notify(State.UserById((int)f["from"]), 101, new JObject { ["username"] = c.Me.Username });
				return new JObject { ["Success"] = true, ["Reason"] = "Accepted" };
			});
			_server.Register(FriendsService, "declineInvite", c =>
			{
				var f = _friendships.FirstOrDefault(x => (int)x["Id"] == c.Int(0) && (int)x["to"] == c.Me.Id && (string)x["State"] == "Invite");
				if (f == null)
					return false;
				_friendships.Remove(f);
				State.Notify(State.UserById((int)f["from"]), 102, new JObject { ["username"] = c.Me.Username });
				return true;
			});
			_server.Register(FriendsService, "removeFriend", c =>
			{
				var f = _friendships.FirstOrDefault(x => (int)x["Id"] == c.Int(0) && Involves(x, c.Me.Id));
				if (f == null)
					return false;
				_friendships.Remove(f);
				var other = Other(f, c.Me.Id);
				_removed.Add(Pair(c.Me.Id, other.Id));
				State.Notify(other, 105, new JObject { ["users"] = new JArray(c.Me.Username) });
				return true;
			});
			_server.Register(FriendsService, "updateNote", c =>
			{
				var f = _friendships.FirstOrDefault(x => (int)x["Id"] == c.Int(0) && Involves(x, c.Me.Id)) ?? throw new RpcException(-32602, "no friend " + c.Int(0));
				f["notes"][c.Me.Id.ToString()] = c.Str(1) ?? "";
				return new JObject { ["Id"] = f["Id"], ["Note"] = f["notes"][c.Me.Id.ToString()] };
			});

			_server.Register(FriendsService, "getUnreadMessageCount", c => _mails.Count(m => (int)m["to"] == c.Me.Id && !(bool)m["deleted_to"] && !(bool)m["read"]));
			_server.Register(FriendsService, "getMessages", c => Box(c, "to", "deleted_to", true));
			_server.Register(FriendsService, "getOutboxMessages", c => Box(c, "from", "deleted_from", false));
			_server.Register(FriendsService, "getMessage", c =>
			{
				var m = _mails.FirstOrDefault(x => (int)x["Id"] == c.Int(0) && ((int)x["to"] == c.Me.Id || (int)x["from"] == c.Me.Id)) ?? throw new RpcException(-32602, "no message " + c.Int(0));
				if ((int)m["to"] == c.Me.Id)
					m["read"] = true;
				return Mail(m);
			});
			_server.Register(FriendsService, "createMessage", c => Send(c.Me, FindUser(c.Str(0)), c.Str(1), c.Str(2)));
			_server.Register(FriendsService, "createMultiMessage", c =>
			{
				var results = ((JArray)c.Param(0)).Select(id => Send(c.Me, State.Users.FirstOrDefault(u => u.Id == (int)id), c.Str(1), c.Str(2))).ToList();
				return results.FirstOrDefault(r => r != "SUCCESS") ?? "SUCCESS";
			});
			_server.Register(FriendsService, "deleteMessage", c => Delete(c.Me, c.Int(0)) ? c.Int(0) : 0);
			_server.Register(FriendsService, "deleteMessages", c => new JArray(((JArray)c.Param(0)).Select(t => (int)t).Where(id => Delete(c.Me, id))));

			_server.Register(FriendsService, "jobDone", c =>
			{
				var owner = State.UserById(c.Int(0));
				if (!Accepted(c.Me.Id).Any(f => Other(f, c.Me.Id).Id == owner.Id))
					throw new RpcException(-32602, "not a friend: " + owner.Id);
				var entry = JobsToday(c.Me.Id, owner.Id);
				int before = (int)entry["jobs_done"], done = Math.Min(JobsPerDay, Math.Max(before, c.Int(1)));
				entry["jobs_done"] = done;
				// The client takes granted_xp as the player's level data, so it is sent even when no XP is granted.
				JToken xp = State.GrantXp(c.Me, (done - before) * (int)State.Game["friend_job_xp"]);
				if (before < JobsPerDay && done >= JobsPerDay)
				{
					owner.Count("friend_stars", 1);
					c.Me.Count("friend_stars_given", 1);
					State.Notify(owner, 104, new JObject { ["users"] = new JArray(new JObject { ["username"] = c.Me.Username, ["count"] = 1 }) });
					// The star lets the visitor choose a card (data/game.json "friend_star_cards").
					State.Notify(c.Me, 103, new JObject { ["cards"] = State.Game["friend_star_cards"].DeepClone() });
				}
				return new JObject { ["jobs_open"] = JobsPerDay - done, ["jobs_done"] = done, ["granted_xp"] = xp };
			});
			_server.Register(FriendsService, "getFriendJobs", c => new JArray(_jobs
				.Where(j => (int)j["visitor"] == c.Me.Id && (int)j["owner"] == c.Int(0) || (int)j["visitor"] == c.Int(0) && (int)j["owner"] == c.Me.Id)
				.OrderByDescending(j => (string)j["date"])
				.Select(j => new JObject { ["jobs_done"] = j["jobs_done"], ["date"] = j["date"], ["jobs_done_player"] = (int)j["visitor"] == c.Me.Id })));
			_server.Register(FriendsService, "getFriendSuggestions", c => new JObject
			{
				["data"] = new JArray(State.Users.Where(u => u.Id != c.Me.Id && !_friendships.Any(f => Involves(f, c.Me.Id) && Involves(f, u.Id)) && !Blocked(c.Me.Id, u.Id))
					.Select(u => new JObject { ["Id"] = u.Id, ["username"] = u.Username, ["Level"] = State.Level(u), ["avatar_id"] = 0 })),
			});

			const string IgnoreService = "Ignore";
			_server.Register(IgnoreService, "getIgnores", c =>
			{
				var all = IgnoresOf(c.Me.Id).Select(State.UserById).ToList();
				int count = c.Int(0), offset = Math.Max(0, Math.Min(c.Int(1), Math.Max(0, all.Count - 1)));
				var page = all.Skip(offset).Take(count > 0 ? count : all.Count);
				return new JObject
				{
					["success"] = true, ["offset"] = offset, ["total"] = all.Count,
					["data"] = new JArray(page.Select(u => new JObject { ["Id"] = u.Id, ["UserId"] = u.Id, ["username"] = u.Username, ["Level"] = State.Level(u) })),
				};
			});
			_server.Register(IgnoreService, "createIgnoreByUsername", c =>
			{
				var u = FindUser(c.Str(0));
				if (u == null || u.Id == c.Me.Id || IgnoresOf(c.Me.Id).Contains(u.Id))
					return false;
				IgnoresOf(c.Me.Id).Add(u.Id);
				return true;
			});
			_server.Register(IgnoreService, "removeIgnore", c => IgnoresOf(c.Me.Id).Remove(c.Int(0)));
		}

		private int MaxFriends => (int)State.Const("max_friend_amount");

		private static bool Involves(JObject f, int userId) => (int)f["from"] == userId || (int)f["to"] == userId;

		private static string Pair(int a, int b) => Math.Min(a, b) + ":" + Math.Max(a, b);

		private IEnumerable<JObject> Accepted(int userId) => _friendships.Where(f => Involves(f, userId) && (string)f["State"] == "Accepted");

		private User Other(JObject f, int userId) => State.UserById((int)f["from"] == userId ? (int)f["to"] : (int)f["from"]);

		private User FindUser(string name) => name == null ? null : State.Users.FirstOrDefault(u => string.Equals(u.Username, name.Trim(), StringComparison.OrdinalIgnoreCase));

		private List<int> IgnoresOf(int userId) => _ignores.TryGetValue(userId, out var l) ? l : _ignores[userId] = new List<int>();

		private bool Blocked(int a, int b) => IgnoresOf(a).Contains(b) || IgnoresOf(b).Contains(a);

		/// <summary>The invite verdict for a name, in the order the client's states suggest.</summary>
		private (string state, User other) Validate(User me, string name)
		{
			var other = FindUser(name);
			if (other == null)
				return ("Unknown", null);
			if (other.Id == me.Id)
				return ("User", other);
			if (Blocked(me.Id, other.Id))
				return ("Blocked", other);
			var f = _friendships.FirstOrDefault(x => Involves(x, me.Id) && Involves(x, other.Id));
			if (f != null)
				return ((string)f["State"] == "Accepted" ? "Accepted" : "Invite", other);
			if (Accepted(me.Id).Count() >= MaxFriends)
				return ("Amount", other);
			return (_removed.Contains(Pair(me.Id, other.Id)) ? "Deleted" : "New", other);
		}

		private JObject JobsToday(int visitor, int owner)
		{
			string today = DateTime.UtcNow.ToString("yyyy-MM-dd");
			var entry = _jobs.FirstOrDefault(j => (int)j["visitor"] == visitor && (int)j["owner"] == owner && (string)j["date"] == today);
			if (entry == null)
				_jobs.Add(entry = new JObject { ["visitor"] = visitor, ["owner"] = owner, ["date"] = today, ["jobs_done"] = 0 });
			return entry;
		}

		/// <summary>A friendship as the player sees it (VOFriend): the other side's account and park, the player's note and jobs today.</summary>
		private JObject Friend(User me, JObject f)
		{
			var other = Other(f, me.Id);
			int done = (int)JobsToday(me.Id, other.Id)["jobs_done"];
			var o = new JObject
			{
				["Id"] = f["Id"], ["State"] = f["State"], ["Note"] = f["notes"][me.Id.ToString()] ?? "", ["Occupied"] = false,
				["jobs_done"] = done, ["jobs_open"] = JobsPerDay - done, ["UserId"] = other.Id, ["Level"] = State.Level(other),
				["ZooSize"] = (int?)other.Park?["Expansions"] ?? 0, ["trading_possible"] = true, ["username"] = other.Username, ["avatar_id"] = 0,
				["Created"] = f["Created"], ["friend_collected_star"] = (int)JobsToday(other.Id, me.Id)["jobs_done"] >= JobsPerDay,
			};
			foreach (var kind in new[] { "animal", "baby" })
				foreach (var rarity in new[] { "common", "uncommon", "rare", "unique" })
					o[kind + "_" + rarity] = 0;
			foreach (var animal in other.Objects.GetValueOrDefault("animals") ?? new List<JObject>())
			{
				var card = State.Card((int)animal["_card"]);
				string key = ((string)card["type"] == "baby" ? "baby_" : "animal_") + (string)card["rarity"];
				if (o[key] != null)
					o[key] = (int)o[key] + 1;
			}
			return o;
		}

		private JObject Box(Call c, string side, string deleted, bool inbox)
		{
			var all = _mails.Where(m => (int)m[side] == c.Me.Id && !(bool)m[deleted]).OrderByDescending(m => (int)m["Id"]).ToList();
			int count = c.Int(0), offset = c.Int(1);
			var o = new JObject
			{
				["Offset"] = offset, ["Total"] = all.Count,
				["Data"] = new JArray(all.Skip(offset).Take(count > 0 ? count : all.Count).Select(Mail)),
			};
			if (inbox)
				o["InboxEnabled"] = true;
			return o;
		}

		private JObject Mail(JObject m) => new JObject
		{
			["Id"] = m["Id"], ["Sender"] = State.UserById((int)m["from"]).Username, ["Receiver"] = State.UserById((int)m["to"]).Username,
			["Type"] = (bool)m["read"] ? "Read" : "New", ["Created"] = m["Created"], ["Title"] = m["Title"], ["Data"] = m["Data"],
		};

		private string Send(User me, User to, string subject, string content)
		{
			if (to == null || to.Id == me.Id || Blocked(me.Id, to.Id))
				return "ERROR_UNKNOWN_RECIPIENT";
			_mails.Add(new JObject
			{
				["Id"] = State.NewId(), ["from"] = me.Id, ["to"] = to.Id, ["Title"] = subject ?? "", ["Data"] = content ?? "", ["Created"] = DateTime.UtcNow,
				["read"] = false, ["deleted_from"] = false, ["deleted_to"] = false,
			});
			return "SUCCESS";
		}

		private bool Delete(User me, int id)
		{
			var m = _mails.FirstOrDefault(x => (int)x["Id"] == id);
			if (m == null)
				return false;
			if ((int)m["to"] == me.Id)
				m["deleted_to"] = true;
			else if ((int)m["from"] == me.Id)
				m["deleted_from"] = true;
			else
				return false;
			return true;
		}
	}
}
