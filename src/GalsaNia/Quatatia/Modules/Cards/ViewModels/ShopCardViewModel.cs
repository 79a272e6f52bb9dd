/*
 * Extends the card tile for the shop, where a ShopCard supplies the card. Assigning either
 * ShopCard or Card keeps the two in sync before the base refresh runs. Refresh then adds shop-only
 * state on top of the base pass: the park and new markers, a season event currency badge, part
 * counts and gift card adjustments.
 */
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.User;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Trade;

namespace GalsaNia.Quatatia.Modules.Cards.ViewModels
{
public class ShopCardViewModel : CardViewModel
{
    private IUserLevelProvider _userLevelProvider;

    private ShopCard _shopCard;

    public ShopCard ShopCard
    {
        get { return _shopCard; }
        set
        {
            _shopCard = value;
            // Goes through the Card override, which writes the same card back into the new
            // ShopCard and then refreshes.
            Card = _shopCard != null ? _shopCard.Card : null;

        }
    }

	public override ICard Card
    {
        get { return base.Card; }
        set { 
            // Keeps ShopCard.Card in step when the card is set directly.
            if (_shopCard != null)
            {
                _shopCard.Card = value;
            }
            base.Card = value; 
        }   
    }

    
    public override void Refresh()
    {
        base.Refresh();

        // Without a shop card, only the base pass applies.
        if (_shopCard == null)
            return;
        
		if (_userLevelProvider == null)
        {
            _userLevelProvider = ServiceLocator.Instance.GetService<IUserLevelProvider>();
        }

	    if (InPark != null)
	    {
	        InPark.SetActive(_shopCard.InPark);
	    }

	    if (NewLabel != null)
		{
			// The new marker shows only when the minimum level equals the player's level exactly:
			// MinLevel 8 at level 8 shows it, and at level 9 it does not.
			NewLabel.SetActive(Card.Price.MinLevel == _userLevelProvider.Level.Level);
		}

        var seasonEventManager = _serviceLocator.GetService<SeasonEventManager>();
        var eventCurrency = seasonEventManager.GetEventCurrencyForCard(Card.Id);
        // EventBackground, EventCurrencyLabel, EventCurrencyTexture, PartsSprite, PartsLabel and
        // Count are used here without null checks, so a shop tile must wire all of them.
        if (eventCurrency > 0)
        {
            EventBackground.gameObject.SetActive(true);
            EventCurrencyLabel.text = eventCurrency.ToString();
            EventCurrencyTexture.mainTexture = seasonEventManager.CurrencySprite;
        }
        else
        {
            EventBackground.gameObject.SetActive(false);
        }

        if (Card.type == CardType.Part && Card.parts != null)
        {
            PartsSprite.gameObject.SetActive(true);
            PartsLabel.text = Card.parts.ToString();
        }
        else
        {
            PartsSprite.gameObject.SetActive(false);
        }

	    // Runs last, so gift cards hide the count and the park marker even where the steps above
	    // showed them.
	    if (_shopCard.Card.IsGiftCard)
	    {
	        Count.gameObject.SetActive(false);
	        if (InPark != null)
	        {
	            InPark.SetActive(false);
	        }
	    }

	}

}
}
