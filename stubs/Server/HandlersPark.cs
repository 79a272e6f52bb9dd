// Stand-in for the backend's "park" service: prototypes, park contents, visitor simulation and
// executeBatch (placing, moving, removing and using park objects).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	public class ParkHandler
	{
		private readonly GameServer _server;
		private State State => _server.State;

		public ParkHandler(GameServer server) { _server = server; }

		/// <summary>Action suffix -> (park list, prototype list, template id field of the object).</summary>
		private static readonly Dictionary<string, (string list, string protos, string idField)> Kinds = new Dictionary<string, (string, string, string)>
		{
			["Animal"] = ("animals", "animals", "animal_id"),
			["Decoration"] = ("decorations", "decorations", "decoration_id"),
			["Enclosure"] = ("enclosures", "enclosures", "enclosure_type_id"),
			["Landmark"] = ("landmarks", "landmarks", "landmark_id"),
			["Building"] = ("buildings", "buildings", "building_id"),
			["EnclosureObject"] = ("EnclosureObjects", "enclosureObjects", "enclosure_object_type_id"),
		};

		public void Register()
		{
			const string Service = "park";
			_server.Register(Service, "getGamePrototypes", c => State.Prototypes);
			_server.Register(Service, "getCompleteParkOfUser", c =>
			{
				var u = c.Param(0) == null ? c.Me : State.UserById(c.Int(0));
				var o = new JObject { ["park"] = State.ParkOf(u), ["path"] = u.Park["path"] ?? new JObject() };
				((JObject)o["park"]).Remove("path");
				u.Objects["animals"].Concat(u.Objects["decorations"]).ToList().ForEach(Decay);
				foreach (var list in State.ParkLists)
					o[list] = new JArray(u.Objects[list].Select(x => Out(list, x)));
				return o;
			});
			_server.Register(Service, "getForeignParkState", c =>
			{
				var u = c.Param(0) == null ? c.Me : State.UserById(c.Int(0));
				var (current, moods) = Visitors(u);
				return new JObject
				{
					["park_id"] = u.Id, ["visitors_total"] = (int)u.Statistics.GetValueOrDefault("visitors_total") + current,
					["visitors_max"] = current + 20, ["visitors_current"] = current,
					["visitors_very_happy"] = moods[0], ["visitors_happy"] = moods[1], ["visitors_neutral"] = moods[2],
					["visitors_sad"] = moods[3], ["visitors_angry"] = moods[4],
				};
			});
			_server.Register(Service, "getParkSimulation", c =>
			{
				var u = c.Me;
				var (current, moods) = Visitors(u);
				var o = new JObject
				{
					["visitors"] = current, ["alltime_max_visitors"] = current, ["total_visitors"] = current, ["new_visitors"] = 0,
					["income_modifier"] = 1.0, ["park_income"] = (int)State.Game["park_income_base"] + (int)State.Game["park_income_per_animal"] * u.Objects["animals"].Count,
					["animal_need_modifier"] = 1.0, ["plant_decay"] = State.Game["plant_decay"], ["trash_in_park"] = 0.0, ["trash_fill_modifier"] = 1.0, ["trimness_factor"] = 1.0,
					["absence_employee_work"] = new JObject(),
					["happiness"] = new JObject { ["veryhappy"] = moods[0], ["happy"] = moods[1], ["neutral"] = moods[2], ["sad"] = moods[3], ["angry"] = moods[4] },
				};
				foreach (var need in new[] { "food", "trash", "toilet", "souvenir", "decoration", "animal" })
					o["unhappy_visitors_" + need] = 0;
				foreach (var need in new[] { "food", "trash", "toilet", "souvenir", "decoration", "animal", "administration", "transport", "breeding" })
					o["coverage_" + need] = 100;
				return o;
			});
			_server.Register(Service, "executeBatch", c =>
			{
				var results = new JArray();
				foreach (JObject entry in c.Param(0) as JArray ?? new JArray())
					results.Add(Execute(c.Me, entry));
				return new JObject { ["batch_id"] = c.Param(2), ["batch"] = results };
			});
			_server.Register(Service, "rechargeLandmark", c =>
			{
				var (_, lm) = State.FindObject(c.Me, c.Int(0));
				var proto = State.Prototype("landmarks", (int)lm["landmark_id"]);
				if (State.Pay(c.Me, (string)proto["charge_currency"], (int)proto["charge_price"]) == null)
					lm["charges_left"] = proto["charges"];
				return new JObject { ["data"] = new JObject { ["id"] = lm["id"], ["charges_left"] = lm["charges_left"]?.ToString() ?? "" } };
			});
		}

		/// <summary>Visitors grow with the park's animals and decorations; most of them are happy.</summary>
		private static (int, int[]) Visitors(User u)
		{
			int current = 5 + 5 * u.Objects["animals"].Count + u.Objects["decorations"].Count;
			int veryHappy = current / 2, happy = current / 4, sad = current / 10;
			return (current, new[] { veryHappy, happy, current - veryHappy - happy - sad, sad, 0 });
		}

		/// <summary>An object as the client reads it: time stamps (keys starting "_") turned into deltas.</summary>
		private static JObject Out(string list, JObject o)
		{
			var copy = new JObject(o.Properties().Where(p => !p.Name.StartsWith("_")));
			if (list == "landmarks")
				copy["reward_delta_time"] = Math.Max(0, (long)o["_reward_at"] - State.Now);
			if (list == "Npcs")
				copy["cooldown_expires_delta"] = Math.Max(0, (long)o["_cooldown_at"] - State.Now);
			return copy;
		}

		private JObject Execute(User u, JObject e)
		{
			string action = (string)e["action"] ?? "";
			var r = new JObject { ["action"] = action, ["success"] = true, ["granted_xp"] = 0 };
			string verb = new[] { "create", "update", "remove" }.FirstOrDefault(action.StartsWith);
			if (verb != null && Kinds.TryGetValue(action.Substring(verb.Length), out var kind))
			{
				if (verb == "create")
				{
					var proto = State.Prototype(kind.protos, (int)e["prototype_id"]);
					var o = new JObject { ["id"] = State.NewId(), [kind.idField] = proto["id"] };
					int cardId = (int)proto["card_id"];
					o["_card"] = cardId;
					Copy(e, o);
					Init(u, kind.list, proto, o);
					u.Objects[kind.list].Add(o);
					if (State.CountOf(u, cardId) > 0)
						State.AddCards(u, cardId, -1);
					r["card"] = State.CardState(u, cardId);
					r["granted_xp"] = State.GrantXp(u, (int)State.Card(cardId)["placement_xp"]);
					r["data"] = Out(kind.list, o);
				}
				else
				{
					var (list, o) = State.FindObject(u, (int)e["id"]);
					if (verb == "update")
						Copy(e, o);
					else
					{
						u.Objects[list].Remove(o);
						int cardId = (int)o["_card"];
						State.AddCards(u, cardId, 1);
						r["card"] = State.CardState(u, cardId);
					}
					r["data"] = Out(list, o);
				}
				return r;
			}
			switch (action)
			{
				case "createEnclosureAttachement":
				{
					var (_, enclosure) = State.FindObject(u, (int)e["enclosure_id"]);
					enclosure["attachement_count"] = e["attachement_count"];
					u.Count("enclosure_extensions", 1);
					enclosure["game_object_data"] = e["game_object_data"];
					int cardId = (int)State.Prototype("attachments", (int)e["prototype_id"])["card_id"];
					if (State.CountOf(u, cardId) > 0)
						State.AddCards(u, cardId, -1);
					r["card"] = State.CardState(u, cardId);
					r["data"] = Out("enclosures", enclosure);
					return r;
				}
				case "collectPark":
				{
					int money = State.ParkMoney(u);
					u.Money += money;
					u.ParkMoneySince = State.Now;
					u.Count("collected_money_park", 1);
					r["balance"] = new JObject { ["balance_change"] = money, ["balance_premium_change"] = 0 };
					return r;
				}
				case "collectLandmarkReward":
				{
					var (_, lm) = State.FindObject(u, (int)e["id"]);
					var proto = State.Prototype("landmarks", (int)lm["landmark_id"]);
					int? charges = (int?)lm["charges_left"];
					if (charges == 0 || (long)lm["_reward_at"] > State.Now)
						r["success"] = false;
					else
					{
						lm["charges_left"] = charges - 1;
						lm["_reward_at"] = State.Now + (int)proto["reward_duration"];
						u.Money += (int)proto["reward_money"];
						r["rewards"] = Rewards(("money", proto["reward_money"]));
					}
					r["data"] = Out("landmarks", lm);
					return r;
				}
				case "addNpc":
				{
					int cardId = (int)e["card_id"];
					var proto = State.Prototypes["Npcs"].Cast<JObject>().First(p => (int)p["card_id"] == cardId);
					var npc = new JObject { ["id"] = State.NewId(), ["cell_x"] = 0, ["cell_y"] = 0, ["flipped"] = false, ["npc_id"] = proto["id"], ["_cooldown_at"] = 0L, ["_card"] = cardId };
					u.Objects["Npcs"].Add(npc);
					State.AddCards(u, cardId, -1);
					r["card"] = State.OwnedCard(u, cardId);
					r["npc"] = Out("Npcs", npc);
					return r;
				}
				case "removeNpc":
				{
					var (_, npc) = State.FindObject(u, (int)e["id"]);
					u.Objects["Npcs"].Remove(npc);
					State.AddCards(u, (int)npc["_card"], 1);
					r["card"] = State.CardState(u, (int)npc["_card"]);
					r["npc"] = Out("Npcs", npc);
					return r;
				}
				case "useNpc":
				{
					var (_, npc) = State.FindObject(u, (int)e["id"]);
					var proto = State.Prototype("Npcs", (int)npc["npc_id"]);
					if ((long)npc["_cooldown_at"] > State.Now)
						r["success"] = false;
					else
					{
						npc["_cooldown_at"] = State.Now + (int)proto["cooldown"];
						u.Money += (int)proto["reward_money"];
						r["rewards"] = Rewards(("money", proto["reward_money"]));
						// The client only shows a helper's rewards; the balance comes with the answer.
						r["balance"] = new JObject { ["balance_change"] = proto["reward_money"], ["balance_premium_change"] = 0 };
					}
					r["npc"] = Out("Npcs", npc);
					return r;
				}
				case "handleManyAnimalCare":
				case "handleManyAnimalFood":
				case "handleManyAnimalFun":
				{
					string need = action.Substring("handleManyAnimal".Length).ToLowerInvariant();
					int xp = 0;
					var changed = new JArray();
					foreach (var instance in e["instances"] ?? new JArray())
					{
						// XP as the client shows it: need_xp per point refilled, times the game's,
						// the need's and the enclosure's factors (each at least 1).
						var (_, animal) = State.FindObject(u, (int)instance["id"]);
						Decay(animal);
						float refilled = 100f - (float)animal["current_" + need];
						animal["current_" + need] = 100.0;
						var enclosure = u.Objects["enclosures"].FirstOrDefault(x => (int)x["id"] == ((int?)animal["enclosure_instance_id"] ?? 0));
						float enclosureFactor = enclosure == null ? 1f : (float)State.Prototype("enclosures", (int)enclosure["enclosure_type_id"])["xp_factor"];
						xp += (int)Math.Ceiling((float)State.Prototype("animals", (int)animal["animal_id"])["need_xp"] * refilled * State.Const("xp_animal_need_faktor")
							* Math.Max(1f, State.Const("xp_animal_need_" + need + "_factor")) * Math.Max(1f, enclosureFactor) * EventHandlers.AnimalXpFactor(State, u, animal));
						changed.Add(Out("animals", animal));
					}
					string stat = need == "care" ? "animals_cleaned" : need == "food" ? "animals_fed" : "animals_entertained";
					u.Count(stat, changed.Count);
					r["objects"] = new JObject { ["animals"] = changed };
					r["granted_xp"] = State.GrantXp(u, xp);
					return r;
				}
				case "handleDecorations":
				{
					var changed = new JArray();
					int xp = 0;
					foreach (var instance in e["instances"] ?? new JArray())
					{
						// XP as the client shows it: half the plant's need_xp times the factor (if above 1).
						var (_, deco) = State.FindObject(u, (int)instance["id"]);
						Decay(deco);
						deco["current_water"] = 100.0;
						xp += (int)Math.Ceiling((float)State.Prototype("decorations", (int)deco["decoration_id"])["need_xp"] * Math.Max(1f, State.Const("xp_water_plants_factor")) / 2f);
						changed.Add(Out("decorations", deco));
					}
					u.Count("plants_watered", changed.Count);
					r["objects"] = new JObject { ["decorations"] = changed };
					r["granted_xp"] = State.GrantXp(u, xp);
					return r;
				}
			}
			Console.WriteLine("[server] executeBatch: unknown action " + action + " answered with success=false");
			r["success"] = false;
			return r;
		}

		/// <summary>
		/// Brings an animal's needs or a decoration's water down to now, per whole minute (as the
		/// client's sim tick does): needs by the animal prototype's rates, water by the plant decay.
		/// </summary>
		private void Decay(JObject o)
		{
			long at = (long?)o["_needs_at"] ?? State.Now, minutes = (State.Now - at) / 60;
			o["_needs_at"] = at + minutes * 60;
			if (o["animal_id"] == null)
			{
				o["current_water"] = Math.Max(0.0, (double)o["current_water"] - minutes * (double)State.Game["plant_decay"]);
				return;
			}
			var proto = State.Prototype("animals", (int)o["animal_id"]);
			foreach (var need in new[] { "food", "fun", "care" })
				o["current_" + need] = Math.Max(0.0, (double)o["current_" + need] - minutes * (double)proto["need_" + need]);
		}

		private static JObject Rewards(params (string type, JToken value)[] rewards) =>
			new JObject { ["rewards"] = new JArray(rewards.Select(x => new JObject { ["type"] = x.type, ["value"] = x.value })) };

		/// <summary>Copies the entry's fields (all but "action" and "id") onto the object; an animal's enclosure_id is its enclosure_instance_id.</summary>
		private static void Copy(JObject entry, JObject o)
		{
			foreach (var p in entry.Properties().Where(p => p.Name != "action" && p.Name != "id"))
				o[p.Name == "enclosure_id" && o["animal_id"] != null ? "enclosure_instance_id" : p.Name] = p.Value.DeepClone();
		}

		/// <summary>Starting values of a new object of the given list.</summary>
		private void Init(User u, string list, JObject proto, JObject o)
		{
			switch (list)
			{
				case "animals":
					o["current_food"] = o["current_care"] = o["current_fun"] = 100.0;
					o["_needs_at"] = State.Now;
					o["name"] = State.Card((int)proto["card_id"])["name"];
					o["gender"] ??= "male";
					break;
				case "decorations":
					o["current_water"] = 100.0;
					o["_needs_at"] = State.Now;
					break;
				case "enclosures":
					o["attachement_count"] ??= 0;
					break;
				case "landmarks":
					o["park_id"] = u.Id;
					o["charges_left"] = proto["charges"];
					o["reward_duration"] = proto["reward_duration"];
					o["_reward_at"] = 0L;
					break;
			}
		}
	}
}
