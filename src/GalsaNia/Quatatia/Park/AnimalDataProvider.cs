/*
 * Models one animal's three needs (food, fun and care), each on a 0–100 scale. Each simulation
 * step lowers the needs and shows a pin when one reaches zero. Pins, context-menu buttons, keeper
 * jobs and friend tasks all lead into HandleNeed, which refills the need, queues a batched server
 * action and publishes XP effects. ActionDone later adds the batch result's animal count to the
 * statistics. Mood comes from the average of the three needs, and a MoodChanged message goes out
 * whenever the mood band changes. The EnclosureEntity property keeps the enclosure container's
 * registration in step, and it also drives server payloads, breeding checks and removal
 * cancellation.
 */
using System.Collections.Generic;
using System.Linq;
using Galsania.Quatatia.WebServices.DataTransfer;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Modules.Breeding;
using GalsaNia.Quatatia.Modules.Breeding.Scripts;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Modules.Moods;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects;
using UnityEngine;

namespace GalsaNia.Quatatia.Park
{
	public class AnimalDataProvider : ParkObjectDataProvider<VOAnimalsTemplate, VOAnimal>,
		System.IDisposable,
		ICanCancelEntityRemoval,
		IContextMenuGenderProvider,
		IContextMenuSmileyProvider,
		IContextMenuSpecialButtonProvider,
		IFriendJobProvider,
		IJobProvider,
		IContextMenuButtonProvider,
		IEnclosureObjectModule,
		EntityModules.ISimulationListener,
		EntityModules.IPinActionHandler
	{
		/// <summary>
		/// Need keys accepted by MayHandleNeed and HandleNeed; for any other string MayHandleNeed
		/// returns false and nothing is refilled.
		/// </summary>
		public const string NEED_FOOD = "food";
		public const string NEED_FUN = "fun";
		public const string NEED_CARE = "care";

		/// <summary>
		/// Statistic keys registered in the constructor and incremented in ActionDone by the number
		/// of animals in a matching batch result.
		/// </summary>
		private const string STAT_CLEAN = "animals_cleaned";
		private const string STAT_ENTERTAIN = "animals_entertained";
		private const string STAT_FEED = "animals_fed";

		private readonly IStatistics _statistics;
		/// <summary>
		/// Gender returned by the Gender property while the data record has none; set through
		/// SetTempGender.
		/// </summary>
		private AnimalGender _tempGender;
		/// <summary>
		/// Backing field of EnclosureEntity; assign through the property so container registration
		/// and data.enclosure_instance_id change together.
		/// </summary>
		private GameEntity _enclosureEntity;
		/// <summary>
		/// Raised in the constructor and lowered only in the finalizer, so Dispose by itself does
		/// not lower it.
		/// </summary>
		public static int InstanceCount;

		private readonly IGameConstants _gameConstants;
		private readonly IMessageBus _messageBus;

		[System.NonSerialized]
		private bool _disposed;

		public AnimalDataProvider(GameEntity owner, VOAnimalsTemplate template, VOAnimal animal, ExecutionBatchManager executionBatchManager)
			: base(owner, template, animal, GameEntityTypeZoo.ANIMALS, executionBatchManager)
		{
			removalAction = "removeAnimal";
			updateAction = "updateAnimal";
			createAction = "createAnimal";

			_statistics = ServiceLocator.Instance.GetService<IStatistics>();
			_gameConstants = ServiceLocator.Instance.GetService<IGameConstants>();
			_messageBus = ServiceLocator.Instance.GetService<IMessageBus>();

			// Registers the three task names with their statistic keys once for every instance
			// constructed.
			var statistics = ServiceLocator.Instance.GetService<IStatistics>();
			statistics.AddTaskStat(new TaskStat("clean", STAT_CLEAN));
			statistics.AddTaskStat(new TaskStat("entertain", STAT_ENTERTAIN));
			statistics.AddTaskStat(new TaskStat("feed", STAT_FEED));

			InstanceCount++;

			// Example: a game_object_type of "lion_baby" gives "lion_baby_sound", and the replace
			// below turns it into "lion_sound", so babies share the adult sound.
			_defaultSound = template.game_object_type + "_sound";

			if (_defaultSound.Contains("baby"))
			{
				_defaultSound = _defaultSound.Replace("_baby", string.Empty);
			}


			// Shows pins for needs already empty at construction, using the same checks as
			// AdvanceSimulation; only for server-known entities that have a pin module.
			if (IsServerKnown
				&& Owner.HasModule(typeof(EntityModules.PinModule)))
			{
				if (data.current_food <= 0)
				{
					Owner.GetModule<PinModule>().ShowPin("feed", 1);
				}

				if (data.current_fun <= 0)
				{
					Owner.GetModule<PinModule>().ShowPin("occupy", 2);
				}

				if (data.current_care <= 0)
				{
					Owner.GetModule<PinModule>().ShowPin("clean", 3);
				}
			}
		}


		/// <summary>
		/// Babyhood comes only from the template having a positive parent id.
		/// </summary>
		bool IContextMenuGenderProvider.IsBaby()
		{
			return IsBaby;
		}

		//-----------------------------------------------------
		protected override void AddCreationData(Dictionary<string, object> list)
		{
			base.AddCreationData(list);
			list.Add("gender", Gender.TypeString);
			// The object cast gives the conditional a common type so a missing enclosure is sent
			// as null instead of an id.
			list.Add("enclosure_id", _enclosureEntity == null ? null : (object)_enclosureEntity.GetModule<EnclosureDataProvider>().Id);
		}

		//-----------------------------------------------------
		protected override void AddUpdateData(Dictionary<string, object> list)
		{
			base.AddUpdateData(list);
			list.Add("enclosure_id", _enclosureEntity == null ? null : (object)_enclosureEntity.GetModule<EnclosureDataProvider>().Id);
		}

		//-----------------------------------------------------
		public void AdvanceSimulation(ParkState state)
		{
			// Mood is read before the needs drop so handleMoodChange can compare the band before
			// and after.
			var oldMood = GetMood();
			// Each need falls by its template rate times the park-wide modifier and is clamped at
			// 0; e.g. food 10, need_food 4, modifier 3 gives 10 − 12, clamped to 0, and the feed
			// pin appears below.
			data.current_food = Mathf.Max(0, data.current_food - template.need_food*state.ParkStateData.animal_need_modifier);
			data.current_fun = Mathf.Max(0, data.current_fun - template.need_fun*state.ParkStateData.animal_need_modifier);
			data.current_care = Mathf.Max(0, data.current_care - template.need_care*state.ParkStateData.animal_need_modifier);

			if (IsServerKnown
				&& Owner.HasModule(typeof(EntityModules.PinModule)))
			{
				if (data.current_food <= 0)
				{
					Owner.GetModule<PinModule>().ShowPin("feed", 1);
				}

				if (data.current_fun <= 0)
				{
					Owner.GetModule<PinModule>().ShowPin("occupy", 2);
				}

				if (data.current_care <= 0)
				{
					Owner.GetModule<PinModule>().ShowPin("clean", 3);
				}
			}

			handleMoodChange(oldMood, GetMood());
		}

		//-----------------------------------------------------
		public Happyness GetMood()
		{
			// Bands on AverageNeed with exclusive bounds; e.g. care 90, food 60, fun 30 average
			// 180/300 = 0.6, which is HAPPY, while exactly 0.75 is still HAPPY.
			var avg = AverageNeed;

			if (avg > 0.75)
			{
				return Happyness.VERY_HAPPY;
			}
			
			if (avg > 0.5)
			{
				return Happyness.HAPPY;
			}

			if (avg > 0.25)
			{
				return Happyness.NEUTRAL;
			}

			return Happyness.SAD;
		}

		//-----------------------------------------------------
		private void handleMoodChange(Happyness oldMood, Happyness newMood)
		{
			if (oldMood != newMood)
			{
				// Published only when the band actually changes, carrying the animal's cell.
				_messageBus.Publish(new MoodChanged(this, oldMood, newMood, Owner.Spatial.Cell));
			}
		}

		//-----------------------------------------------------
		public void CommitPinAction(string pinName)
		{
			// Maps a pin name to a need and an enclosure object type: feed to food/feeding, clean
			// to care/drinking, occupy to fun/toy; other names do nothing.
			if (pinName == "feed")
			{
				HandleNeed(NEED_FOOD, FindEnclosureObjectId("feeding"));
			}
			else if (pinName == "clean")
			{
				HandleNeed(NEED_CARE, FindEnclosureObjectId("drinking"));
			}
			else if (pinName == "occupy")
			{
				HandleNeed(NEED_FUN, FindEnclosureObjectId("toy"));
			}
		}

		//-----------------------------------------------------
		public bool MayHandleNeed(string need, float threshold = -1)
		{
			// A negative threshold (the default −1) means the game constant animal_need_threshold
			// is used; a need qualifies when at or below it, e.g. threshold 50 and care 50 gives
			// true.
			if (threshold < 0f)
			{
				threshold = _gameConstants.GetNumber("animal_need_threshold");
			}

			switch (need)
			{
				case NEED_CARE:
				{
					return data.current_care <= threshold;
				}
				case NEED_FOOD:
				{
					return data.current_food <= threshold;
				}
				case NEED_FUN:
				{
					return data.current_fun <= threshold;
				}

				default:
				{
					return false;
				}
			}
		}

		//-----------------------------------------------------
		public void HandleNeed(string need, int enclosureObjectId)
		{
			// No threshold is passed here, so the constant applies; unknown need names stop here,
			// so the switch below always matches one of its three cases.
			if (!MayHandleNeed(need))
			{
				return;
			}

			var action = string.Empty;
			var pinName = string.Empty;
			var diff = 0f;

			switch (need)
			{
				case NEED_CARE:
				{
					action = "handleManyAnimalCare";
					// diff is the amount refilled and feeds the XP below; e.g. care 30 gives diff
					// 70 and care becomes 100.
					diff = 100f - data.current_care;
					data.current_care = 100f;
					pinName = "clean";
					break;
				}
				case NEED_FOOD:
				{
					action = "handleManyAnimalFood";
					diff = 100f - data.current_food;
					data.current_food = 100f;
					pinName = "feed";
					break;
				}
				case NEED_FUN:
				{
					action = "handleManyAnimalFun";
					diff = 100f - data.current_fun;
					data.current_fun = 100f;
					pinName = "occupy";
					break;
				}
			}

			if (Owner.HasModule<PinModule>())
			{
				Owner.GetModule<PinModule>().HidePin(pinName, new EffectConfig{ EffectType = EffectType.AnimalPinEffect});
			}

			var parameters = new Dictionary<string, object>();
			parameters.Add("enclosure_object_id", enclosureObjectId);

			// Queued on the lazy batch as a multi-entity action; ActionDone counts results
			// carrying these action names.
			_executionBatchManager.LazyBatch.AddEntityToMultiBatchAction(this, action, data.id, parameters);

			PlaySound();

			
			// XP effect
			var baseXp = Template.need_xp * diff;
			var globalFaktor = ServiceLocator.Instance.GetService<IGameConstants>().GetNumber("xp_animal_need_faktor");
			var bonusCount = 1;
			var enclosureFactor = 1f;
			var needTypeFactor = 1f;
			var mobModifyier = 1f;
			var gameConstants = ServiceLocator.Instance.GetService<IGameConstants>();
			if (need == NEED_CARE && gameConstants.HasConstant("xp_animal_need_care_factor")) needTypeFactor = gameConstants.GetNumber("xp_animal_need_care_factor");
			if (need == NEED_FOOD && gameConstants.HasConstant("xp_animal_need_food_factor")) needTypeFactor = gameConstants.GetNumber("xp_animal_need_food_factor");
			if (need == NEED_FUN && gameConstants.HasConstant("xp_animal_need_fun_factor")) needTypeFactor = gameConstants.GetNumber("xp_animal_need_fun_factor");
			// Per-need factors below 1 are raised to 1, so these constants can only increase XP;
			// the enclosure factor below is treated the same way.
			if (needTypeFactor < 1) needTypeFactor = 1;

			if (EnclosureEntity != null)
			{
				enclosureFactor = EnclosureEntity.GetModule<EnclosureDataProvider>().Template.xpFactor;
				if (enclosureFactor < 1)
				{
					enclosureFactor = 1;
				}
				// Any exception from the event lookup or its Value2 access sets the modifier back
				// to 1.
				try
				{
					mobModifyier = ServiceLocator.Instance.GetService<MiniEventManager>().GetEvent("enclosure_set_animal_xp_factor", EnclosureEntity.GetModule<EnclosureDataProvider>().Template.enclosure_types).Value2;
				}
				catch
				{
					mobModifyier = 1;
				}

				var enclosureObjects =
					EnclosureEntity.GetModule<EnclosureContainerModule>()
						.ContainedUnits.SelectMany(each => each.GetModules<EnclosureObjectDataProvider>())
						.ToList();

				// bonusCount is only ever raised inside this loop, so each object's effect uses
				// the value reached so far, and the final effect below sees 2 if any object with
				// the matching bonus still has charges.
				foreach (var enclosureObject in enclosureObjects)
				{
					var bonus = 0;

					if (need == NEED_CARE)
					{
						bonus = enclosureObject.Template.bonus_care;
						if(enclosureObject.Template.bonus_care > 0
							&& enclosureObject.Charges > 0)
						{
							bonusCount = 2;
						}
					}

					if (need == NEED_FOOD)
					{
						bonus = enclosureObject.Template.bonus_food;
						if(enclosureObject.Template.bonus_food > 0
							&& enclosureObject.Charges > 0)
						{
							bonusCount = 2;
						}
					}

					if (need == NEED_FUN)
					{
						bonus = enclosureObject.Template.bonus_fun;
						if(enclosureObject.Template.bonus_fun > 0
							&& enclosureObject.Charges > 0)
						{
							bonusCount = 2;
						}
					}

					// A per-object effect at the object's cell treats the bonus as a percentage;
					// e.g. baseXp 70, bonus 20, bonusCount 2 and all other factors 1 give
					// ceil(70·20·2/100) = 28.
					if(bonus > 0)
						_messageBus.Publish(new ShowEffectMessage(this, EffectType.XpGainEffect)
						{
							Amount = (int) Mathf.Ceil(baseXp * globalFaktor * bonus * bonusCount * enclosureFactor * needTypeFactor * mobModifyier / 100),
							GameCell = enclosureObject.Owner.Spatial.Cell,
						});

				}
			}

			// Main effect at the pin cell without the object bonus; e.g. baseXp 70, bonusCount 2
			// and all other factors 1 give 140.
			_messageBus.Publish(new ShowEffectMessage(this, EffectType.XpGainEffect)
			{
				Amount = (int) Mathf.Ceil(baseXp * globalFaktor * bonusCount * enclosureFactor * needTypeFactor * mobModifyier),
				GameCell = Owner.GetModule<PinModule>().GetPinCell()
			});
		}

		//-----------------------------------------------------
		private int FindEnclosureObjectId(string type)
		{
			// Returns the id of the first contained object of the given type, or −1 when there is
			// no enclosure or no match; HandleNeed sends that −1 as enclosure_object_id.
			if (_enclosureEntity == null)
			{
				return -1;
			}

			var container = _enclosureEntity.GetModule<EnclosureContainerModule>();
			var enclosureObject = container.ContainedUnits.FirstOrDefault(each => each.HasModule<EnclosureObjectDataProvider>()
				&& each.GetModule<EnclosureObjectDataProvider>().EnclosureObjectType == type);
			return enclosureObject == null ? -1 : enclosureObject.GetModule<EnclosureObjectDataProvider>().Id;
		}

		public void UpdateSimulation()
		{
		}

		//------------------------------------------------------
		public override void ActionDone(ExecutionBatchResult result)
		{
			base.ActionDone(result);
			// Each of the three batch action names adds the count of the result's "animals"
			// entries to its own statistic.
			if (result.action == "handleManyAnimalCare")
			{
				_statistics.IncrementStat(STAT_CLEAN, result.objects["animals"].Count());
			}

			if (result.action == "handleManyAnimalFood")
			{
				_statistics.IncrementStat(STAT_FEED, result.objects["animals"].Count());
			}

			if (result.action == "handleManyAnimalFun")
			{
				_statistics.IncrementStat(STAT_ENTERTAIN, result.objects["animals"].Count());
			}
		}

		public uint AllowedEnclosureTypes
		{
			get
			{
				return template.allowed_enclosure_types;
			}
		}

		public int MaxRoommates
		{
			get
			{
				return template.max_roommates;
			}
		}

		public int RequiredSpace
		{
			get
			{
				return template.required_space;
			}
		}

		public int AnimalID
		{
			get
			{
				return template.animal_id;
			}
		}

		public int? ParentID
		{
			get
			{
				return template.parent_id;
			}
		}

		public bool HasParent
		{
			get
			{
				// A null or non-positive parent id counts as no parent.
				return ParentID != null && ParentID > 0;
			}
		}

		public bool IsBaby
		{
			get
			{
				return HasParent;
			}
		}

		public string SpeciesType
		{
			get
			{
				if (IsBaby)
				{
					// Drops the last four characters, the length of "baby"; e.g. "lionbaby"
					// becomes "lion".
					return template.game_object_type.Substring(0, template.game_object_type.Length - "baby".Length);
				}

				return template.game_object_type;
			}
		}

		public int Popularity
		{
			get
			{
				return template.popularity;
			}
		}

		public float CurrentMoodFactor
		{
			get
			{
				// Same bands as GetMood, turned into a multiplier: above 0.75 gives 2, above 0.5
				// gives 1, above 0.25 gives 0.5, and anything else gives 0.1.
				float avg = AverageNeed;

				if (avg > 0.75f)
				{
					return 2f;
				}
				else if (avg > 0.5f)
				{
					return 1f;
				}
				else if (avg > 0.25f)
				{
					return 0.5f;
				}

				return 0.1f;
			}
		}

		public float AverageNeed
		{
			get
			{
				// Divides by 300, so three needs at 100 give 1.0 and three empty needs give 0.
				return (data.current_care + data.current_food + data.current_fun)/300.0f;
			}
		}

		public AnimalGender Gender
		{
			get
			{
				// A persisted gender takes precedence over the temporary one.
				if (data.Gender != null)
				{
					return data.Gender;
				}

				return _tempGender;
			}
		}

		public void SetTempGender(AnimalGender gender)
		{
			_tempGender = gender;
			// Changes the renderer only while no gender is persisted; any value other than FEMALE
			// shows "male".
			if (data.Gender == null)
			{
				GetEntity().Renderer.State = gender == AnimalGender.FEMALE ? "female" : "male";
			}
		}

		public float BreedingProb
		{
			get
			{
				return template.breeding_prob;
			}
		}

		public int BreedingDuration
		{
			get
			{
				return template.breeding_duration;
			}
		}

		public Cell GetJobDirection(Cell directionFrom)
		{
			// Direction from directionFrom to the nearest occupied cell, each axis reduced to −1,
			// 0 or 1; e.g. from (2,5) to (6,5) gives (1,0).
			var closestCell = Owner.Spatial.OccupiedCells.GetClosest(directionFrom);
			var dx = closestCell.X - directionFrom.X;
			var dy = closestCell.Y - directionFrom.Y;
			if (dx != 0)
			{
				dx = dx < 0 ? -1 : 1;
			}

			if (dy != 0)
			{
				dy = dy < 0 ? -1 : 1;
			}

			return Cell.GetCell(dx, dy);
		}

		public bool HasJob(JobType jobType)
		{
			// Only AnimalKeeping jobs exist, and only while at least one need is empty.
			if (Owner == null || jobType != JobType.AnimalKeeping)
			{
				return false;
			}

			return data.current_food <= 0 || data.current_fun <= 0 || data.current_care <= 0;
		}

		public void DoJob(JobType jobType)
		{
			// Handles one need per call, in the order food, fun, care; CommitPinAction still needs
			// MayHandleNeed to pass.
			if (jobType == JobType.AnimalKeeping)
			{
				if (data.current_food <= 0)
				{
					CommitPinAction("feed");
				}
				else if (data.current_fun <= 0)
				{
					CommitPinAction("occupy");
				}
				else if (data.current_care <= 0)
				{
					CommitPinAction("clean");
				}
			}
		}

		public GameEntity EnclosureEntity
		{
			get
			{
				return _enclosureEntity;
			}
			set
			{
				// Assigning the current enclosure again does nothing.
				if (_enclosureEntity == value)
				{
					return;
				}

				if (_enclosureEntity != null)
				{
					// The field is cleared before the old container unregisters the owner, so the
					// property reads null during that call.
					var enclosure = _enclosureEntity;
					_enclosureEntity = null;
					var enclosureContainerModule = enclosure.GetModule<EnclosureContainerModule>();
					if (enclosureContainerModule != null)
					{
						enclosureContainerModule.UnregisterContainedEntity(Owner);
					}
				}

				_enclosureEntity = value;
				// The new enclosure must carry EnclosureDataProvider and EnclosureContainerModule;
				// unlike the removal path, these are not null-checked.
				data.enclosure_instance_id = value == null ? default(int?) : _enclosureEntity.GetModule<EnclosureDataProvider>().Id;
				if (_enclosureEntity != null)
				{
					_enclosureEntity.GetModule<EnclosureContainerModule>().RegisterContainedEntity(Owner);
				}
			}
		}

		//------------------------------------------------------
		public IEnumerable<FriendTask> GetPotentialFriendJobs()
		{
			// One friend task for each pin name, each given PlaySound as its callback.
			return new [] {"clean", "feed", "occupy"}
				.Select(each => new FriendTask(each, Owner, _messageBus, new EffectConfig{ EffectType = EffectType.AnimalPinEffect }, PlaySound));
		}

		//------------------------------------------------------
		public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
		{
			// Each button is enabled by MayHandleNeed, and the last argument is the need's fill
			// fraction; e.g. care 40 gives 0.4.
			yield return new ContextMenuButtonConfig(string.Empty, "säubern_n", OnCare,
				MayHandleNeed(NEED_CARE), Loca.Get("tt_context_menu_animal_care"), false, data.current_care/100f);

			yield return new ContextMenuButtonConfig(string.Empty, "füttern_n", OnFeed,
				MayHandleNeed(NEED_FOOD), Loca.Get("tt_context_menu_animal_food"), false, data.current_food/100f);

			yield return new ContextMenuButtonConfig(string.Empty, "spielen_n", OnEntertain,
				MayHandleNeed(NEED_FUN), Loca.Get("tt_context_menu_animal_entertain"), false, data.current_fun/100f);
		}

		public IEnumerable<ContextMenuBaseButtonConfig> GetBaseButtonConfigs()
		{
			List<ContextMenuBaseButtonConfig> baseButtonConfigs = new List<ContextMenuBaseButtonConfig>();

			// The inventory button's flags are computed only when the animal is in an enclosure;
			// otherwise it stays enabled.
			bool notYetAdult = false;
			bool enclosureIsBreeding = false;
			bool containsMale = false;
			bool containsFemale = false;
			if (EnclosureEntity != null)
			{
				enclosureIsBreeding = EnclosureEntity != null
					&& EnclosureEntity.GetModule<EnclosureBreedingModule>() != null
					&& EnclosureEntity.GetModule<EnclosureBreedingModule>().CurrentBreeding != null;

				IEnumerable<AnimalDataProvider> animalsInEnclosure = EnclosureEntity.GetModule<EnclosureContainerModule>().GetContainedModules<AnimalDataProvider>();

				foreach (var animalDataProvider in animalsInEnclosure)
				{
					// Only adults other than this animal count toward the male and female flags.
					if (animalDataProvider.IsBaby || animalDataProvider.Id == Id)
					{
						continue;
					}

					if (animalDataProvider.Gender == AnimalGender.MALE)
					{
						containsMale = true;
					}
					else if (animalDataProvider.Gender == AnimalGender.FEMALE)
					{
						containsFemale = true;
					}

					if (containsMale && containsFemale)
					{
						break;
					}
				}

				notYetAdult = false;
				// True while adult_date_delta still lies in the future relative to
				// realtimeSinceStartup, that is, while this animal has not grown up yet.
				if (data.adult_date_delta != null && data.adult_date_delta - Time.realtimeSinceStartup > 0)
				{
					notYetAdult = true;
				}
			}


			// Suffix "_disabled_breeding" while breeding lacks an adult of either gender, else
			// "_disabled_baby" while not yet adult; the button is enabled only when neither
			// applies.
			baseButtonConfigs.Add(new ContextMenuBaseButtonConfig(ContextMenuBaseButtonConfig.BaseButtonType.Inventory,
				"tt_context_menu_animal_inventory" + (enclosureIsBreeding && (!containsMale || !containsFemale) ? "_disabled_breeding" : (notYetAdult ? "_disabled_baby" : "")), 
				(!enclosureIsBreeding || (containsMale && containsFemale)) && !notYetAdult,
				OnRemoveBreedingClicked, false, string.Empty));
			
			baseButtonConfigs.Add(new ContextMenuBaseButtonConfig(ContextMenuBaseButtonConfig.BaseButtonType.Move,
				"tt_context_menu_animal_move", true));
			baseButtonConfigs.Add(new ContextMenuBaseButtonConfig(ContextMenuBaseButtonConfig.BaseButtonType.Flip,
				"tt_context_menu_animal_flip", true));

			return baseButtonConfigs;
		}

		//-----------------------------------------------------
		private void OnRemoveBreedingClicked(ContextMenuButton b)
		{
			// Splits the tooltip at the "$extend:" marker into title and content; with no marker,
			// title and content are the same text.
			var tooltipString = b.ToolTip.Text.Replace("$extend:", "#");
			var tooltipList = tooltipString.Split('#');
			
			_messageBus.Publish(new ShowPopupMessage(this,
					new NotificationConfig(
					typeof (StandardNotification),
					new[] {
						new NotificationButton(Loca.Get("alert_button_ok"), null)
					},
					new StandardNotificationData
					{
						Title = tooltipList[0],
						Content = tooltipList.Length > 1 ? tooltipList[1] : tooltipList[0],
						Icon = "breeding_fodder"
					})));
		}

		//-----------------------------------------------------
		private void OnCare(ContextMenuButton button)
		{
			HandleNeed(NEED_CARE, FindEnclosureObjectId("drinking"));
		}

		//-----------------------------------------------------
		private void OnFeed(ContextMenuButton button)
		{
			HandleNeed(NEED_FOOD, FindEnclosureObjectId("feeding"));
		}

		//-----------------------------------------------------
		private void OnEntertain(ContextMenuButton button)
		{
			HandleNeed(NEED_FUN, FindEnclosureObjectId("toy"));
		}

		//-----------------------------------------------------
		private void OnBreed(ContextMenuButton button)
		{
			_messageBus.Publish(new Navigate(this,
										typeof(BreedingWindow),
										action: NavigateAction.Show,
										windowMode: WindowMode.RessourcesUsable,
										data: new BreedingWindowAction(){Enclosure = EnclosureEntity != null ? EnclosureEntity : null},
										sceneChange: true));
		}

		//-----------------------------------------------------
		public Happyness GetHappyness()
		{
			return GetMood();
		}

		//-----------------------------------------------------
		public ContextMenuButtonConfig GetSpecialButton()
		{
			return new ContextMenuButtonConfig(string.Empty, "züchten_n", OnBreed, true, Loca.Get("tt_context_menu_building_breed"), true);
		}

		//-----------------------------------------------------
		public AnimalGender GetGender()
		{
			return data.Gender;
		}

		public EntityRemovalCancelResult GetCancelResult()
		{
			// EnclosureEntity is used without a null check here, so it must be set before removal
			// is checked.
			var module = EnclosureEntity.GetModule<EnclosureBreedingModule>();
			
			if (module.CurrentBreeding == null)
			{
				return EntityRemovalCancelResult.Empty;
			}

			var othersInEnclosure =
				EnclosureEntity
					.GetModule<EnclosureContainerModule>()
					.ContainedUnits.SelectMany(each => each.GetModules<AnimalDataProvider>())
					.Except(Enumerable.Repeat(this, 1));

			// Removal is allowed if another adult of the same gender remains; e.g. while breeding
			// a female with one male, removing either one is refused.
			if (othersInEnclosure.Any(each => !each.IsBaby && each.Gender.Equals(Gender)))
			{
				return EntityRemovalCancelResult.Empty;
			}

			return new NeededForBreedingCancelResult();
		}

		//-----------------------------------------------------
		private class NeededForBreedingCancelResult : EntityRemovalCancelResult
		{
			/// <summary>
			/// Refuses removal and gives a localisation key as the reason.
			/// </summary>
			public override bool CanEntityBeRemoved
			{
				get
				{
					return false;
				}
			}

			public override string ReasonDisplay
			{
				get
				{
					return "cancel_result_scrollingmessage_needed_for_breeding";
				}
			}
		}

		public void Dispose()
		{
			Dispose(true);
			System.GC.SuppressFinalize(this);
		}

		protected virtual void Dispose(bool explicitCall)
		{
			// Repeated calls do nothing; only an explicit Dispose detaches the enclosure, and the
			// finalizer path leaves other objects alone.
			if (_disposed)
			{
				return;
			}

			if (explicitCall)
			{
				EnclosureEntity = null;
			}

			_disposed = true;
		}

		/// <summary>
		/// Dispose suppresses finalization, so disposed instances never reach this decrement of
		/// InstanceCount.
		/// </summary>
		~AnimalDataProvider()
		{
			Dispose(false);
			InstanceCount--;
		}
	}
}
