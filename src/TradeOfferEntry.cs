/*
 * Draws one offer row: the requested card and its count on the left, the offered card and its
 * count on the right, a header and an expiry timer. Setting Offer redraws the row and clears the
 * selection overlay. The owning overview then calls Select with its current choice to mark the
 * matching row. A click hands this row's offer back to that overview.
 */
using System;
using UnityEngine;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Modules.Trade.Scripts;
using GalsaNia.Quatatia.Helper;

public class TradeOfferEntry : MonoBehaviour
{

    public CardImage CardImage1;
    public UILabel Count1;
    public CardImage CardImage2;
    public UILabel Count2;
    public UILabel UpperLabel;
    public UILabel TimerLabel;
    public GameObject SelectedOverlay;

    private VOTradeOffer<ICard> offer;

    public VOTradeOffer<ICard> Offer
    {
        get { return this.offer; }
        set { this.offer = value; Refresh(); }
    }

    public OffersOverviewViewModel BaseWindow { get; set; }

    private void Refresh()
    {
        // The offer, its Offer card and its Request card must all be non-null here, because the
        // counts are read from them.
        this.CardImage2.Card = offer.Offer;
        this.Count2.text = offer.Offer.Count.ToString();
        this.CardImage1.Card = offer.Request;
        this.Count1.text = offer.Request.Count.ToString();
        // When the amount is above 1, the header shows the amount. Otherwise it shows the offering
        // user's name, each substituted into its text template.
        this.UpperLabel.text = offer.Amount > 1 ? Loca.Get("trade_offer_amount").Replace("[amount]", offer.Amount.ToString()) : Loca.Get("trade_offer_from_user").Replace("[name]", offer.Username);
        // Without an expiry time, the timer label keeps its previous text.
        if(this.offer.ExpirationDeltaTime != null)
            this.TimerLabel.text = DateUtils.timeSpanString(this.offer.ExpirationDeltaTime.ToInt(), false);
        this.SelectedOverlay.SetActive(false);
    }

    public void Select(VOTradeOffer<ICard> selectedOffer)
    {
        // Rows are compared by reference, so only the row holding the same offer instance is
        // marked as selected.
        this.SelectedOverlay.SetActive(selectedOffer == offer);
    }

	public void OnClick()
	{
        this.BaseWindow.OfferSelected(offer);
    }
}
