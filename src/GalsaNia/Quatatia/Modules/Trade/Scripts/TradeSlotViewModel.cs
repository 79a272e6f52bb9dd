/*
 * Draws one trade slot in one of three states and keeps its countdown current. Assigning TradeSlot
 * runs Refresh, which picks the state from the slot's offer. No offer shows the empty slot with
 * its price. A "new" offer shows both cards, the partner and a tooltip. Any other state shows the
 * cooldown panel. A timer started in Init calls UpdateRemainingTime on each tick to rewrite the
 * time and skip-price labels. OnFinishCooldown sends the slot id and a premium price from
 * CalculateFinishPrice to the card part trade manager.
 */
using UnityEngine;
using GalsaNia.Core.Service;

using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Helper;

namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
	public class TradeSlotViewModel : ViewModelBehavior
	{
        public CardImage OfferCardImage;
        public CardImage RequestCardImage;
        public UILabel TradeType;
        public UILabel TradeInfo;
        public UIButton CancelButton;
        public GalsaNia.Quatatia.Payment.Scripts.CurrencyLabel CurrencyLabel;
        public UILabel SkipCooldownButtonLabel;
        
        public UILabel Upperlabel;
        public UILabel CooldownLabel;
        public UILabel Lowerlabel;
                
        /// <summary>
        /// Refresh leaves exactly one of these three roots active: Occupied for a "new" offer,
        /// Cooldown for any other offer state, Empty when there is no offer.
        /// </summary>
        public GameObject Occupied;
        public GameObject Empty;
        public GameObject Cooldown;

        public UISprite Frame;

        public ToolTips.ToolTip ToolTip;

        private CardPartTradeManager manager;

		private VOTradeSlot<ICard> _tradeSlot;
	    private ILocalization _loca;
        
		/// <summary>
		/// Only Refresh reads this, and only when it draws an empty slot. It must therefore be set
		/// before TradeSlot is assigned; changing it later does not redraw the frame.
		/// </summary>
		public bool Selectable
		{
			get;
			set;
		}

		public VOTradeSlot<ICard> TradeSlot
		{
			get
			{
				return _tradeSlot;
			}
			set
			{
				_tradeSlot = value;
                // Every assignment redraws the slot; a null one (a reset view) draws nothing.
                Refresh();
			}
		}

        public void OnFinishCooldown()
        {
            // The finish is only requested while the occupied value exceeds 5. This uses the same
            // ToInt units that CalculateFinishPrice divides by 60 to get minutes.
            if(TradeSlot.OccupiedDeltaTime.ToInt() > 5)
                this.manager.FinishTradeslotCooldown(TradeSlot.Id, CalculateFinishPrice());
        }
	
		protected override void registerServices()
		{
			base.registerServices();
            _loca = _serviceLocator.GetService<ILocalization>();
            // This comes from the global locator rather than _serviceLocator and is cast with as.
            // It is therefore null when the registered trade manager is not a
            // CardPartTradeManager.
            this.manager = ServiceLocator.Instance.GetService<ITradeManager<ICard>>() as CardPartTradeManager;

        }

        protected override void Init()
        {
            base.Init();
            // The ticks of this timer drive OnTimerTick and so UpdateRemainingTime.
            StartTimer(1);
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            UpdateRemainingTime();
        }
        
        private void UpdateRemainingTime()
        {
            // Empty slots have no countdown; Refresh sets their labels once.
            if (TradeSlot == null || TradeSlot.Offer == null)
                return;
            switch (TradeSlot.Offer.State)
            {
                case "new":
                    this.TradeInfo.text = this._loca.GetString("trade_active_time_left", new string[] { "time", DateUtils.timeString(TradeSlot.Offer.ExpirationDeltaTime.GetRemainingSeconds()) });
                    break;

                // Accepted and canceled offers both show the cooldown panel. Both cases rewrite
                // the remaining cooldown and the skip price, which is recomputed on every tick.
                case "accepted":
                    this.CooldownLabel.text = DateUtils.timeString(TradeSlot.OccupiedDeltaTime.GetRemainingSeconds());
                    this.SkipCooldownButtonLabel.text = CalculateFinishPrice().Price.ToString();
                    break;

                case "canceled":
                    this.CooldownLabel.text = DateUtils.timeString(TradeSlot.OccupiedDeltaTime.GetRemainingSeconds());
                    this.SkipCooldownButtonLabel.text = CalculateFinishPrice().Price.ToString();
                    break;

                default:
                    this.TradeInfo.text = TradeSlot.Offer.State; // just an untranslated hack
                    break;

            }
        }

        private IPrice CalculateFinishPrice()
        {
            // The occupied value is turned into minutes and rounded up before the power is
            // applied. For example, 150 gives 2.5 minutes, rounded to 3, so the cost is
            // ceil(factor × 3^power), where factor and power are the two configured constants.
            var minutes = _tradeSlot.OccupiedDeltaTime.ToInt() / 60f;
            var cost = (int)Mathf.Ceil(Const.Get("trade_slot_accelerate_fac") * Mathf.Pow(Mathf.Ceil(minutes), Const.Get("trade_slot_accelerate_pow")));
            return new SimplePrice(cost, Currency.Premium);
        }
        
        private void Refresh()
		{
			// A reset view has no slot to draw.
			if (TradeSlot == null)
				return;
			if(TradeSlot.Offer != null) // occupied
			{
                if (TradeSlot.Offer.State == "new")
                {
                    // A card that carries CardPartInfo is drawn as its RedeemCard rather than as
                    // itself; other cards are drawn directly. The request image below follows the
                    // same rule.
                    this.OfferCardImage.Card = TradeSlot.Offer.Offer.HasCardInfo<GalsaNia.Quatatia.CardParts.CardPartInfo>() ? TradeSlot.Offer.Offer.GetCardInfo<GalsaNia.Quatatia.CardParts.CardPartInfo>().RedeemCard : TradeSlot.Offer.Offer;
                    this.RequestCardImage.Card = TradeSlot.Offer.Request.HasCardInfo<GalsaNia.Quatatia.CardParts.CardPartInfo>() ? TradeSlot.Offer.Request.GetCardInfo<GalsaNia.Quatatia.CardParts.CardPartInfo>().RedeemCard : TradeSlot.Offer.Request;
                    // A null Username marks an offer that is open to any partner.
                    this.TradeType.text = TradeSlot.Offer.Username != null ? this._loca.GetString("trade_slot_partner", new string[] { "name", TradeSlot.Offer.Username }) : this._loca.GetString("trade_slot_partner_any");
                    UpdateRemainingTime();
                    this.CancelButton.gameObject.SetActive(TradeSlot.Offer.State == "new");
                    this.Occupied.SetActive(true);
                    this.Cooldown.SetActive(false);

                    // The check is made on the drawn request image. So a request whose redeem card
                    // is a VORandomCard also gets the shorter tooltip, which names only the
                    // offered card.
                    if (ToolTip != null && TradeSlot.Offer.Offer != null && TradeSlot.Offer.Request != null)
                        if(RequestCardImage.Card is VORandomCard)
                            this.ToolTip.Text = Loca.Get("tt_trade_slot_any", new[] { "offer", TradeSlot.Offer.Offer.Translation});
                        else
                            this.ToolTip.Text = Loca.Get("tt_trade_slot", new[] { "offer", TradeSlot.Offer.Offer.Translation, "request", TradeSlot.Offer.Request.Translation });

                }
                else
                {
                    // Every offer state other than "new" lands here. The cooldown time is drawn at
                    // once instead of waiting for the next tick.
                    this.Cooldown.SetActive(true);
                    this.Occupied.SetActive(false);
                    Upperlabel.text = this._loca.GetString("tradeslot_cooldown_upper_label");
                    Lowerlabel.text = this._loca.GetString("tradeslot_cooldown_lower_label");

                    this.CooldownLabel.text = DateUtils.timeString(TradeSlot.OccupiedDeltaTime.GetRemainingSeconds());
                }
                this.Empty.SetActive(false);
            }
			else
            {

                if(ToolTip != null)
                    this.ToolTip.Text = Loca.Get("tt_trade_slot_any");

                // Only empty slots show a price, since that is what filling the slot costs.
                this.CurrencyLabel.Price = TradeSlot.Price;

                this.Occupied.SetActive(false);
                this.Empty.SetActive(true);
                this.Cooldown.SetActive(false);

                // The frame alpha is set only for empty slots: opaque when Selectable, invisible
                // otherwise. Occupied and cooldown slots leave the alpha as it was.
                Frame.alpha = Selectable ? 1 : 0;
            }
		}

	}
}
