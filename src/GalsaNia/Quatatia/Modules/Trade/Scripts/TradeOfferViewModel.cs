/*
 * Shows one trade offer. With an offer set, it fills the offered and requested card views and the
 * offering and remaining-time labels; with none, it switches to the empty state. Assigning Offer
 * triggers a full refresh, while the timer started in Init only re-renders the remaining time on
 * each tick. The localization service comes from registerServices and is used by both refresh
 * paths.
 */
namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
    using GalsaNia.Core;
    using GalsaNia.Core.DataBinding;
    using GalsaNia.Quatatia.Helper;
    using GalsaNia.Quatatia.Modules.Cards;
    using GalsaNia.Quatatia.Services;
    using UnityEngine;

    public class TradeOfferViewModel : ViewModelBehavior
    {
        public TradeOfferCardViewModel OfferedCard;
        public TradeOfferCardViewModel RequestedCard;
        public UILabel OfferingText;
        public UILabel RemainingTime;
        public GameObject Occupied;
        public GameObject Empty;

        /// <summary>
        /// Backing field; assign through Offer so the view refreshes.
        /// </summary>
        private VOTradeOffer<ICard> _offer;
        private ILocalization _loca;

        protected override void registerServices()
        {
            base.registerServices();
            _loca = _serviceLocator.GetService<ILocalization>();
        }

        protected override void Init()
        {
            base.Init();
            // Each tick calls RefreshRemainingTime, so the countdown updates between offer
            // changes.
            this.StartTimer(1f);
        }

        protected override void OnTimerTick()
        {
            base.OnTimerTick();
            this.RefreshRemainingTime();
        }

        public VOTradeOffer<ICard> Offer
        {
            get
            {
                return this._offer;
            }

            set
            {
                this._offer = value;
                this.Refresh();
            }
        }

        private void Refresh()
        {
            if (this.Offer == null)
            {
                this.Occupied.SetActive(false);
                this.Empty.SetActive(true);
            }
            else
            {
                this.Occupied.SetActive(true);
                this.Empty.SetActive(false);
                // Both card views get the whole offer plus their own card: Offer.Offer for the
                // offered side and Offer.Request for the requested side.
                this.OfferedCard.Offer = this.Offer;
                this.OfferedCard.Card = this.Offer.Offer;
                this.RequestedCard.Offer = this.Offer;
                this.RequestedCard.Card = this.Offer.Request;
                // Personal and open offers use different text keys, and both pass the username
                // under the "name" placeholder.
                this.OfferingText.text = this.Offer.IsPersonalOffer ?
                    this._loca.GetString("trade_offer_user_offers", "name", this.Offer.Username) :
                    this._loca.GetString("trade_offer_user_offers_anyone", "name", this.Offer.Username);
                this.RefreshRemainingTime();
            }
        }

        private void RefreshRemainingTime()
        {
            // Ticks keep arriving after Offer is cleared, so a null offer leaves the label
            // untouched.
            if (this.Offer != null)
            {
                this.RemainingTime.text = this._loca.GetString(
                    "trade_time_left",
                    "time",
                    DateUtils.timeString(this.Offer.ExpirationDeltaTime.GetRemainingSeconds()));
            }
        }
    }
}
