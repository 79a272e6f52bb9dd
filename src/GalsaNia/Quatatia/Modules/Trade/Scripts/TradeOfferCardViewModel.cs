using UnityEngine;

using GalsaNia.Core.DataBinding;

using ICard = GalsaNia.Quatatia.Modules.Cards.ICard;
using GalsaNia.Quatatia.Payment.Scripts;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.CardParts;

namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
    /// <summary>
    /// This is one selectable entry in the offer list. Assigning Card redraws it, and random cards
    /// are shown without price or progress.
    /// </summary>
    public class TradeOfferCardViewModel : ViewModelBehavior
    {
        #region Public Fields

        /// <summary>
        /// The card toggle.
        /// </summary>
        public UIToggle Toggle;

        /// <summary>
        /// The card image.
        /// </summary>
        public CardImage CardImage;

        /// <summary>
        /// The name of the card.
        /// </summary>
        public UILabel Name;

        /// <summary>
        /// The price.
        /// </summary>
        public CurrencyLabel Price;

        /// <summary>
        /// The rarity of the card.
        /// </summary>
        public UILabel Rarity;

        /// <summary>
        /// The progressbar for filling up.
        /// </summary>
        public UIProgressBar ProgressBar;

        /// <summary>
        /// The label for current to needed progress.
        /// </summary>
        public UILabel ProgressLabel;

        #endregion

        #region Private Fields

        /// <summary>
        /// The card.
        /// </summary>
        private ICard _card;

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets a value indicating whether this <see cref="TradeOfferCardViewModel"/> is selected.
        /// </summary>
        public bool Selected
        {
            get
            {
                return this.Toggle.value;
            }
            set
            {
                this.Toggle.value = value;
            }
        }

        /// <summary>
        /// Registers the services.
        /// </summary>
        protected override void registerServices()
        {
            base.registerServices();
        }

        /// <summary>
        /// (Re)Presents the card.
        /// </summary>
        private void Refresh()
        {
            // For random cards the rarity comes from Offer, not Card, so Offer must be set before
            // Card is assigned.
            if (this.Card is VORandomCard)
            {
                this.CardImage.Card = this.Card;
                this.Name.text = this.Card.Translation;
                this.Rarity.text = ((int)this.Offer.Offer.rarity.Value) + "";
                this.Price.gameObject.SetActive(false);
                this.ProgressBar.gameObject.SetActive(false);
            }
            else
            {
                this.Price.gameObject.SetActive(true);
                this.ProgressBar.gameObject.SetActive(true);
                this.Name.text = this.Card.Translation;
                this.Price.Price = this.Card.Price;
                this.Rarity.text = ((int)this.Card.rarity.Value) + "";
                // Cards that are not random must carry a CardPartInfo. Progress is the parts owned
                // over the parts needed, so 3 of 5 parts gives 0.6 and the label "3/5". A parts
                // value of zero makes the bar value non-finite.
                CardPartInfo ci = this.Card.GetCardInfo<CardPartInfo>();
                this.ProgressBar.value = (float)this.Card.Count / (float)ci.parts;
                this.ProgressLabel.text = this.Card.Count + "/" + ci.parts;
                // For parts, the picture shows the card the parts redeem into, not the part
                // itself.
                this.CardImage.Card = ci.RedeemCard;
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the card.
        /// </summary>
        /// <value>The card.</value>
        public ICard Card
        {
            get { return this._card; }
            set { this._card = value; this.Refresh(); }
        }

        /// <summary>
        /// Gets or sets the offer.
        /// </summary>
        /// <value>The offer.</value>
        public VOTradeOffer<ICard> Offer { get; set; }

        #endregion
    }
}
