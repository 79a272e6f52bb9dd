/*
 * Keeps how often each action was done with each card, for GetActionCount to look up. The
 * getAnimalActions answer replaces the whole list and marks the service initialized; each
 * UpdateStatActionMessage then adds its Count to the matching entry. Both hooks are set in the
 * constructor, so answers and messages that come before InitializeSelf are not lost. Entries are
 * found by a linear search on card id and action.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Statistics.Messages;
using GalsaNia.Quatatia.User;

namespace GalsaNia.Quatatia.Modules.Statistics
{
	/// <summary>
	/// The per-card action counts: loaded from user."getAnimalActions" (seeded by the start data),
	/// then counted on from UpdateStatActionMessage.
	/// </summary>
	public class StatActionProvider : InitializableService, IStatActionProvider
	{
		private readonly UserService _userService;
		private readonly List<AnimalAction> _actions = new List<AnimalAction>();

		public StatActionProvider(IMessageBus bus, UserService userService) : base(bus)
		{
			_userService = userService;
			_userService.getAnimalActions.OnComplete += OnActionsReceived;
			bus.Subscribe<UpdateStatActionMessage>(OnUpdateStatAction);
		}

		public override InitPriority Priority
		{
			get { return InitPriority.DataProvider; }
		}

		public int GetActionCount(int cardId, string action)
		{
			AnimalAction entry = Find(cardId, action);
			return entry == null ? 0 : entry.count;
		}

		protected override void InitializeSelf()
		{
			_userService.GetAnimalActions();
		}

		private AnimalAction Find(int cardId, string action)
		{
			return _actions.FirstOrDefault(each => each.card_id == cardId && each.action == action);
		}

		private void OnActionsReceived(List<AnimalAction> actions)
		{
			// Clearing first lets a repeated answer replace the entries instead of duplicating
			// them; a null answer leaves the list empty but still completes initialization.
			_actions.Clear();
			if (actions != null)
			{
				_actions.AddRange(actions);
			}
			IsInitializedSelf = true;
		}

		private void OnUpdateStatAction(UpdateStatActionMessage message)
		{
			AnimalAction entry = Find(message.Card.Id, message.Action);
			if (entry == null)
			{
				// An unseen pair starts at count 0, so a first message with Count 2 leaves it at
				// 2.
				entry = new AnimalAction { card_id = message.Card.Id, action = message.Action };
				_actions.Add(entry);
			}
			entry.count += message.Count;
		}
	}
}
