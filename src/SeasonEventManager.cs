using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Booster;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;
using UnityEngine;

/// <summary>
/// Holds the running season event and calendar event. It opens the event popups, buys the event's
/// cards, redeems rewards for event currency and opens calendar doors; the HUD button shows what
/// runs.
/// </summary>
public class SeasonEventManager : InitializableService
{
	#region Fields

	private readonly SeasonEventService _service;

	private VOSeasonEvent _event;
	private VOSeasonEventReward _redeemedReward;
	private bool _openPopupPending;

	private CalendarEventEntry _openedEntry;
	private CalendarEventPopup _calendarPopup;

	#endregion


	#region Properties

	/// <summary>
	/// The running season event; null when none runs.
	/// </summary>
	public VOSeasonEvent GetEvent
	{
		get { return _event; }
	}

	/// <summary>
	/// The running calendar event; null when none runs.
	/// </summary>
	public VOCalendarEvent CurrentCalendar { get; private set; }

	/// <summary>
	/// Icon of the event currency, from the event's skin.
	/// </summary>
	public Texture2D CurrencySprite { get; private set; }

	/// <summary>
	/// Icon of the HUD button, from the event's skin.
	/// </summary>
	public Texture2D ButtonSprite { get; private set; }

	#endregion


	#region Constructors

	public SeasonEventManager( IMessageBus messageBus, SeasonEventService service ) : base( messageBus )
	{
		_service = service;
		_service.getSeasonalEvents.OnComplete += OnSeasonalEvents;
		_service.getSeasonalEventProgress.OnComplete += OnEventProgress;
		_service.buySeasonalEvent.OnComplete += OnBuySeasonalEvent;
		_service.redeemReward.OnComplete += OnRedeemReward;
		_service.getCalendarEvents.OnComplete += OnCalendarEvents;
		_service.openCalendarEntry.OnComplete += OnOpenCalendarEntry;
	}

	#endregion


	#region Public Methods

	/// <summary>
	/// Reads the event's progress again and then opens its popup: the buy popup while the event
	/// sells cards, the card-parts popup when the event rewards a card, else the rewards popup.
	/// </summary>
	public void OpenPopup()
	{
		if ( _event == null )
		{
			return;
		}
		_openPopupPending = true;
		_service.GetSeasonalEventProgress();
	}

	/// <summary>
	/// Buys amount copies of a card of the event when the balance suffices (else the balance
	/// check shows its popup).
	/// </summary>
	public void BuyCardPart( int cardId, int amount )
	{
		ICard card = ServiceLocator.Instance.GetService<ICardManager>().GetCard( cardId );
		if ( ServiceLocator.Instance.GetService<IBalanceProvider>().Balance.IsSufficientCheckWithPopup( card.Price.Currency, card.Price.Price * amount ) )
		{
			_service.BuySeasonalEvent( cardId, amount );
		}
	}

	/// <summary>
	/// Exchanges event currency for the reward; the reward is granted once the server confirms.
	/// </summary>
	public void RedeemReward( VOSeasonEventReward reward )
	{
		_redeemedReward = reward;
		_service.RedeemReward( _event.Id, reward.Target );
	}

	/// <summary>
	/// Opens a calendar door (paying its price when priceUsed); the popup shows the door's reward
	/// once the server confirms.
	/// </summary>
	public void OpenCalendarEntry( CalendarEventEntry entry, bool priceUsed, CalendarEventPopup popup )
	{
		_openedEntry = entry;
		_calendarPopup = popup;
		_service.OpenCalendarEntry( entry.EntryData.Id, priceUsed );
	}

	/// <summary>
	/// Day of the running calendar, counted from 1 at its start.
	/// </summary>
	public string GetCurrentCalendarDay()
	{
		return ( Mathf.FloorToInt( -CurrentCalendar.FromDelta / 86400f ) + 1 ).ToString();
	}

	/// <summary>
	/// The event currency a card brings in the running event; 0 when the card is not part of it.
	/// </summary>
	public int GetEventCurrencyForCard( int cardId )
	{
		if ( _event == null || _event.Cards == null )
		{
			return 0;
		}
		VOCardValue card = _event.Cards.Find( c => c.Id == cardId );
		return card == null ? 0 : card.Value;
	}

	/// <summary>
	/// Whether the shop shows the tab of the event's cards: a running event with cards that bring
	/// event currency.
	/// </summary>
	public bool CheckEventDecoration()
	{
		return _event != null && _event.Cards != null && _event.Cards.Count > 0;
	}

	#endregion


	#region Protected Methods

	protected override void InitializeSelf()
	{
		_service.GetSeasonalEvents();
		_service.GetCalendarEvents();
		IsInitializedSelf = true;
	}

	#endregion


	#region Private Methods

	private void OnSeasonalEvents( List<VOSeasonEvent> events )
	{
		SetEvent( events == null ? null : events.Find( e => !e.Done && e.StartTime <= 0 && e.EndTime > 0 ) );
	}

	private void OnEventProgress( VOSeasonEvent progress )
	{
		SetEvent( progress );
		if ( !_openPopupPending || _event == null )
		{
			return;
		}
		_openPopupPending = false;

		System.Type popup = typeof( SeasonEventPopup );
		if ( _event.BuyableCards != null && _event.BuyableCards.Count > 0 )
		{
			popup = typeof( SeasonBuyEventPopup );
		}
		else if ( _event.RewardCardId > 0 )
		{
			popup = typeof( SeasonEventPopup2 );
		}
		string prefix = "season_" + _event.Name;
		_bus.Publish( new ShowPopupMessage( this, new NotificationConfig( popup, new NotificationButton[0], new SeasonEventNotificationData
		{
			Event = _event,
			Title = prefix + "_title",
			TextString1 = prefix + "_text1",
			TextString2 = prefix + "_text2",
			TextString3 = prefix + "_text3",
			EndTimeDelta = _event.EndTime,
			CurrencyProgress = _event.Progress,
			Rewards = _event.Rewards ?? new List<VOSeasonEventReward>(),
			BackgroundUrl = SkinUrl( "background.png" ),
			UpperLeftDecoUrl = SkinUrl( "upperleft.png" ),
			LowerLeftDecoUrl = SkinUrl( "lowerleft.png" ),
			LowerRightDecoUrl = SkinUrl( "lowerright.png" )
		} ) ) );
	}

	/// <summary>
	/// Keeps the event, loads its skin's icons once per skin and shows or hides the HUD button.
	/// </summary>
	private void SetEvent( VOSeasonEvent seasonEvent )
	{
		bool newSkin = seasonEvent != null && ( _event == null || _event.Skin != seasonEvent.Skin );
		_event = seasonEvent;
		if ( newSkin )
		{
			ImageLoader loader = ServiceLocator.Instance.GetService<ImageLoader>();
			loader.LoadImage( SkinUrl( "currency.png" ), texture => CurrencySprite = texture );
			loader.LoadImage( SkinUrl( "button.png" ), texture => ButtonSprite = texture );
		}
		if ( SeasonEventButton.Instance != null )
		{
			SeasonEventButton.Instance.Set( _event != null );
		}
	}

	private string SkinUrl( string file )
	{
		return Bootstrap.CdnUrl + "images/seasonevent/" + _event.Skin + "/" + file;
	}

	private void OnBuySeasonalEvent( BuyEventCardResponse response )
	{
		if ( response.Balance != null )
		{
			ServiceLocator.Instance.GetService<IBalanceProvider>().Balance = response.Balance;
		}
		if ( response.Data == null )
		{
			return;
		}
		if ( response.Data.Card != null )
		{
			ServiceLocator.Instance.GetService<ICardManager>().UpdateUserCard( response.Data.Card );
		}
		if ( response.Data.Event != null )
		{
			SetEvent( response.Data.Event );
		}
	}

	/// <summary>
	/// The server answers with the event after redeeming (its progress lowered by the reward's
	/// target), or null when the reward could not be redeemed.
	/// </summary>
	private void OnRedeemReward( Newtonsoft.Json.Linq.JToken result )
	{
		VOSeasonEventReward reward = _redeemedReward;
		_redeemedReward = null;
		if ( result == null || result.Type == Newtonsoft.Json.Linq.JTokenType.Null || reward == null )
		{
			return;
		}
		SetEvent( result.ToObject<VOSeasonEvent>() );
		GrantReward( reward );
	}

	private void OnCalendarEvents( List<VOCalendarEvent> calendars )
	{
		CurrentCalendar = calendars == null ? null : calendars.Find( c => c.FromDelta <= 0f && c.ToDelta > 0f );
		if ( SeasonEventButton.Instance != null )
		{
			SeasonEventButton.Instance.SetCalendar( CurrentCalendar != null );
		}
	}

	private void OnOpenCalendarEntry( VOOpenCalendarEntryResponse response )
	{
		if ( response.Balance != null )
		{
			ServiceLocator.Instance.GetService<IBalanceProvider>().Balance = response.Balance;
		}
		if ( response.Calendar != null )
		{
			CurrentCalendar = response.Calendar;
		}
		if ( response.Result != PaymentResultIdent.Success )
		{
			_calendarPopup.CloseRewardPopup();
			return;
		}
		VOSeasonEventReward reward = _openedEntry.EntryData.Content;
		GrantReward( reward );
		_calendarPopup.SetupReward( reward );
	}

	private void GrantReward( VOSeasonEventReward reward )
	{
		switch ( reward.Type )
		{
			case RewardType.Card:
				ICardManager cards = ServiceLocator.Instance.GetService<ICardManager>();
				cards.AddCard( cards.GetCard( reward.Value ) );
				break;
			case RewardType.Booster:
				ServiceLocator.Instance.GetService<IBoosterManager>().GetBoosterCount();
				break;
			default:
				ServiceLocator.Instance.GetService<IBalanceProvider>().RefreshBalance();
				break;
		}
	}

	#endregion
}
