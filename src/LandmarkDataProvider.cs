/*
 * Runs a landmark park object's reward cycle. Server results become local landmark state, and
 * SetupState turns that state into cooldown, ready or empty: it sets pins, the menu button flag
 * and the renderer state. A pin tap or context-menu click goes through Interact, which queues the
 * collect action in the execution batch. ActionDone then stores the returned ids, cooldown and
 * charges, and for a successful collect it shows the rewards. A recharge opens a popup, checks the
 * balance and calls the park service; each provider subscribes to that service's completion event,
 * so the handler filters by id, and removal unsubscribes it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.WebServices;
using Galsania.Quatatia.WebServices.DataTransfer;
using Newtonsoft.Json.Linq;
using UnityEngine;
using GalsaNia.Quatatia.Games.ZooMobile;

public class LandmarkDataProvider : ParkObjectDataProvider<VOLandmarkTemplate, VOLandmark>, IContextMenuButtonProvider, ISimulationListener, IPinActionHandler
{
	/// <summary>
	/// ActionDone compares each result's action against this name, so only collect results show
	/// rewards.
	/// </summary>
	private const string UseAction = "collectLandmarkReward";

	private readonly IMessageBus bus;

	/// <summary>
	/// Stays null outside the player's own park, and the state code checks for null before using
	/// it.
	/// </summary>
	private readonly PinModule pin;

	/// <summary>
	/// Passed as the enabled flag of the collect button in GetButtonConfig; SetupState sets it to
	/// true only in the ready state.
	/// </summary>
	private bool activateMenuButton;

	/// <summary>
	/// The cooldown countdown created by SetupState; it is deleted on removal and on update.
	/// </summary>
	private TimerProvider timerProvider;

	private readonly GameObjectDefinition definition;

	public LandmarkDataProvider(GameEntity owner, VOLandmarkTemplate template, VOLandmark data, GameObjectDefinition definition, ExecutionBatchManager executionBatchManager)
		: base(owner, template, data, GameEntityTypeZoo.LANDMARK, executionBatchManager)
	{
		base.removalAction = "removeLandmark";
		base.updateAction = "updateLandmark";
		base.createAction = "createLandmark";
		this.definition = definition;
		bus = ServiceLocator.Instance.GetService<IMessageBus>();
		// The factory adds a PinModule only under this same condition, so the lookup matches what
		// was added.
		if (ZooMobileParkManager.InOwnPark)
		{
			pin = Owner.GetModule<PinModule>();
		}
		// The event lives on a shared service, so CommitEntityRemoval must take this handler off
		// again.
		ServiceLocator.Instance.GetService<ParkService>().rechargeLandmark.OnComplete += RechargeLandmarkOnComplete;
		SetupState();
	}

	private void RechargeLandmarkOnComplete(JToken response)
	{
		// Every landmark's handler sees every recharge response, so responses for another id are
		// ignored.
		if (response["data"]["id"].ToString() != data.id.ToString())
		{
			return;
		}
		// An empty or missing value means unlimited charges (null), which SetupState treats as
		// always having a charge: "3" gives 3, "" gives null.
		string chargesLeft = (string)response["data"]["charges_left"];
		int? charges;
		if (!string.IsNullOrEmpty(chargesLeft))
		{
			charges = int.Parse(chargesLeft);
		}
		else
		{
			charges = null;
		}
		data.Charges = charges;
		// A recharge costs currency, so the balance is reloaded before the state is rebuilt.
		ServiceLocator.Instance.GetService<IBalanceProvider>().RefreshBalance();
		SetupState();
	}

	public override void ActionDone(ExecutionBatchResult result)
	{
		base.ActionDone(result);
		data.LandmarkId = int.Parse((string)result.data["landmark_id"]);
		data.ParkId = int.Parse((string)result.data["park_id"]);
		// The value may be fractional, so it is parsed with the invariant culture and rounded up:
		// "12.2" becomes 13, so the cooldown never ends early.
		int rewardDeltaTime = Mathf.CeilToInt(float.Parse((string)result.data["reward_delta_time"], CultureInfo.InvariantCulture));
		string chargesLeft = (string)result.data["charges_left"];
		int? charges;
		if (!string.IsNullOrEmpty(chargesLeft))
		{
			charges = int.Parse(chargesLeft);
		}
		else
		{
			charges = null;
		}
		data.RewardDeltaTime = rewardDeltaTime;
		data.Charges = charges;
		// Failed results and actions other than collect only refresh the state.
		if (result.action != UseAction || !result.success)
		{
			SetupState();
			return;
		}
		try
		{
			// The rewards become a map from type to value; a repeated type makes Add throw, and
			// the catch below then shows no rewards at all.
			JToken[] rewards = result.rewards["rewards"].ToArray();
			Dictionary<string, object> rewardValues = new Dictionary<string, object>();
			for (int i = 0; i < rewards.Length; i++)
			{
				JToken reward = rewards[i];
				rewardValues.Add(reward["type"].ToString(), reward["value"]);
			}
			OnShowReward(rewardValues);
		}
		catch (Exception)
		{
		}
		// Runs after the rewards so the new cooldown or charge count from this result is applied.
		SetupState();
	}

	public void AdvanceSimulation(ParkState state)
	{
	}

	public void CommitPinAction(string pinName)
	{
		// The definition's pin icon collects, and the recharge pin opens the recharge popup.
		if (pinName == definition.PinIcon)
		{
			Interact();
		}
		else if (pinName == "b_recharge_n")
		{
			Recharge();
		}
	}

	public IEnumerable<ContextMenuBaseButtonConfig> GetBaseButtonConfigs()
	{
		return new List<ContextMenuBaseButtonConfig>
		{
			new ContextMenuBaseButtonConfig(ContextMenuBaseButtonConfig.BaseButtonType.Remove, "tt_context_menu_deco_inventory"),
			new ContextMenuBaseButtonConfig(ContextMenuBaseButtonConfig.BaseButtonType.Move, "tt_context_menu_deco_move"),
			new ContextMenuBaseButtonConfig(ContextMenuBaseButtonConfig.BaseButtonType.Flip, "tt_context_menu_deco_flip")
		};
	}

	public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
	{
		// No buttons appear when rewards are inactive. The recharge button is enabled only when
		// Charges is exactly 0; null (unlimited) leaves it disabled.
		if (base.template.RewardsActive)
		{
			yield return new ContextMenuButtonConfig(string.Empty, "PinStar", OnClick, activateMenuButton);
			if (base.template.Chargeable)
			{
				yield return new ContextMenuButtonConfig("recharge", "b_recharge_n", OnCharge, data.Charges == 0);
			}
		}
	}

	private void OnCharge(ContextMenuButton button)
	{
		Recharge();
	}

	private void Recharge()
	{
		ICard card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(base.template.card_id);
		string text;
		if (Loca.Has(card.name + "_recharge"))
		{
			// A per-card text is preferred, else the generic one. The price is substituted first,
			// with its own %%amount%% filled by the price; any %%amount%% left is then filled by
			// the charge count. For price 50 and 3 charges, the price slot gets the premium label
			// with 50 and the amount slot gets 3.
			text = Loca.Get(card.name + "_recharge").Replace("%%name%%", Loca.Get(card.name + "_name")).Replace("%%price%%", Loca.Get("label_premium_amount").Replace("%%amount%%", base.template.ChargePrice.ToString()))
				.Replace("%%amount%%", base.template.Charges.ToString());
		}
		else
		{
			string text2 = Loca.Get("label_recharge_landmark").Replace("%%name%%", Loca.Get(card.name + "_name"));
			string text3 = "%%price%%";
			string text4 = Loca.Get("label_premium_amount");
			string text5 = "%%amount%%";
			int chargePrice = base.template.ChargePrice;
			string text6 = text2.Replace(text3, text4.Replace(text5, chargePrice.ToString()));
			string text7 = "%%amount%%";
			int? charges = base.template.Charges;
			// A null template charge count turns into an empty string here.
			text = text6.Replace(text7, charges.ToString());
		}
		ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new NotificationButton[1]
		{
			new NotificationButton(Loca.Get("alert_button_recharge"), OnRecharge)
		}, new StandardNotificationData
		{
			Title = Loca.Get("title_recharge_landmark").Replace("%%name%%", Loca.Get(card.name + "_name")),
			Content = text,
			Icon = "icon_diamond",
			OnClose = RechargeOnClose
		})));
	}

	private void OnRecharge(INotification notification)
	{
		// Any currency string other than "premium" is charged as Money.
		Currency currency = ((!(base.template.ChargeCurrency == "premium")) ? Currency.Money : Currency.Premium);
		if (ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.IsSufficientCheckWithPopup(currency, base.template.ChargePrice))
		{
			ServiceLocator.Instance.GetService<ParkService>().RechargeLandmark(data.id);
		}
		else
		{
			// If the balance is too low, the recharge is not sent and the landmark's state is
			// rebuilt.
			SetupState();
		}
	}

	private void RechargeOnClose(INotification notification)
	{
		SetupState();
	}

	public void UpdateSimulation()
	{
	}

	private void CommitUseAction()
	{
		// The collect payload holds the entity id plus the removal data, and it is queued at the
		// landmark's cell.
		Dictionary<string, object> actions = new Dictionary<string, object>
		{
			{ "action", UseAction },
			{ "id", _data.id }
		};
		AddRemovalData(actions);
		StandardExecutionBatch.AddBatchActionForEntity(this, _data.cell_x, _data.cell_y, actions);
	}

	private void OnClick(ContextMenuButton button)
	{
		Interact();
	}

	private void OnShowReward(Dictionary<string, object> rewards)
	{
		// Every reward effect is anchored at the pin's cell.
		Cell pinCell = pin.GetPinCell();
		foreach (KeyValuePair<string, object> item in rewards)
		{
			switch (item.Key)
			{
			case "xp":
				bus.Publish(new ShowEffectMessage(this, EffectType.XpGainEffect)
				{
					Amount = int.Parse(item.Value.ToString()),
					GameCell = pinCell
				});
				break;
			case "money":
				bus.Publish(new ShowEffectMessage(this, EffectType.MoneyGainEffect)
				{
					Amount = int.Parse(item.Value.ToString()),
					GameCell = pinCell
				});
				// Only money also changes the local balance here; xp only shows an effect.
				ServiceLocator.Instance.GetService<IBalanceProvider>().UpdateBalance(new BalanceChange(int.Parse(item.Value.ToString()), 0));
				break;
			case "randomcard":
			{
				// A randomcard value is an object whose card_id names the card, which is added to
				// the player's cards.
				ICard card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(int.Parse(((JToken)item.Value)["card_id"].ToString()));
				bus.Publish(new ShowScrollingMessageMessage(this, "+1 " + card.Translation, Color.white, pinCell, new Vector2(0f, 60f)));
				ServiceLocator.Instance.GetService<ICardManager>().AddCard(card);
				break;
			}
			case "seasonal":
			{
				// The seasonal amount comes from the event manager for this landmark's card, not
				// from the reward value.
				int eventCurrencyForCard = ServiceLocator.Instance.GetService<SeasonEventManager>().GetEventCurrencyForCard(base.template.card_id);
				bus.Publish(new ShowEffectMessage(this, EffectType.EventCurrencyEffect)
				{
					Amount = eventCurrencyForCard,
					GameCell = pinCell
				});
				break;
			}
			}
		}
	}

	private void SetVisualState(string state)
	{
		try
		{
			// Any failure while setting the renderer state is swallowed, and then no state-change
			// message is published.
			base.Owner.Renderer.State = state;
			bus.Publish(new EntityStateChangedMessage(this, base.Owner));
		}
		catch (Exception)
		{
		}
	}

	private void SetupState()
	{
		// Until ActionDone stores a positive LandmarkId, the landmark shows cooldown with both
		// pins hidden.
		if (data.LandmarkId > 0)
		{
			if (base.template.RewardsActive && ZooMobileParkManager.InOwnPark)
			{
				// RewardDeltaTime is recomputed from a stored deadline on each read, so a positive
				// value means seconds of cooldown are still left; the timer's Kill event calls
				// this method again.
				if (data.RewardDeltaTime > 0)
				{
					if (pin != null)
					{
						pin.HidePin(definition.PinIcon);
					}
					activateMenuButton = false;
					timerProvider = new TimerProvider(data.RewardDeltaTime, Cell.GetCell(data.cell_x, data.cell_y));
					timerProvider.Kill += TimerProviderOnKill;
					bus.Publish(new ShowScrollingMessageMessage(this, timerProvider, Color.white, new Color(1f, 1f, 1f, 0f), 0f, -1f, new Vector2(0f, 30f)));
					SetVisualState("cooldown");
				}
				else if (!data.Charges.HasValue || data.Charges.Value > 0)
				{
					SetVisualState("ready");
					if (pin != null)
					{
						pin.HidePin("b_recharge_n");
						pin.ShowPin(definition.PinIcon);
					}
					activateMenuButton = true;
				}
				else
				{
					if (pin != null)
					{
						pin.HidePin(definition.PinIcon);
					}
					SetVisualState("empty");
					if (pin != null)
					{
						pin.ShowPin("b_recharge_n");
					}
					activateMenuButton = false;
				}
			}
			else
			{
				// Rewards are off or this is someone else's park, so the landmark looks ready but
				// offers no pins.
				SetVisualState("ready");
				if (pin != null)
				{
					pin.HidePin("b_recharge_n");
					pin.HidePin(definition.PinIcon);
				}
				activateMenuButton = false;
			}
		}
		else
		{
			if (pin != null)
			{
				pin.HidePin("b_recharge_n");
				pin.HidePin(definition.PinIcon);
			}
			SetVisualState("cooldown");
			activateMenuButton = false;
		}
	}

	/// <summary>
	/// When the cooldown timer ends, the state is re-evaluated, normally moving to ready or empty.
	/// </summary>
	private void TimerProviderOnKill(object sender, EventArgs eventArgs)
	{
		SetupState();
	}

	private void Interact()
	{
		// The button is disabled before queueing, so it stays off until ActionDone's SetupState
		// runs.
		if (pin != null)
		{
			pin.HidePin("PinStar");
		}
		activateMenuButton = false;
		CommitUseAction();
	}

	public override void CommitEntityRemoval()
	{
		// Setting 0 moves the deadline to now, so later reads give zero or less.
		data.RewardDeltaTime = 0;
		if (timerProvider != null)
		{
			timerProvider.Delete();
		}
		try
		{
			ServiceLocator.Instance.GetService<ParkService>().rechargeLandmark.OnComplete -= RechargeLandmarkOnComplete;
		}
		catch (Exception)
		{
		}
		base.CommitEntityRemoval();
	}

	public override void CommitUpdate(IPlacementInputMode placement = null)
	{
		// The timer is dropped before the update is queued; ActionDone rebuilds state from the
		// server's reply.
		if (timerProvider != null)
		{
			timerProvider.Delete();
		}
		base.CommitUpdate(placement);
	}
}
