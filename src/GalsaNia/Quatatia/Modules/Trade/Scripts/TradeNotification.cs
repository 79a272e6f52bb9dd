using UnityEngine;
using UnityEngine.UI;

using GalsaNia.Core.DataBinding;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;

using Loca = GalsaNia.Quatatia.Services.Loca;
using ICard = GalsaNia.Quatatia.Modules.Cards.ICard;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;

namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
    /// <summary>
    /// Trade notification.
    /// </summary>
    public class TradeNotification : AbstractNotification<TradeNotificationData<ICard>>
    {
        /// <summary>
        /// The offered card.
        /// </summary>
        public TradeCardViewModel OfferedCard;

        /// <summary>
        /// The requested card.
        /// </summary>
        public TradeCardViewModel RequestedCard;

        /// <summary>
        /// The advisor title.
        /// </summary>
        public UILabel AdvisorTitle;

        /// <summary>
        /// The advisor content.
        /// </summary>
        public UILabel AdvisorContent;

        /// <summary>
        /// The left sided sub title.
        /// </summary>
        public UILabel LeftSubTitle;

        /// <summary>
        /// The right sided sub title.
        /// </summary>
        public UILabel RightSubTitle;

        /// <summary>
        /// The title.
        /// </summary>
        public UILabel TitleLabel;

        /// <summary>
        /// The display of the cost for trading.
        /// </summary>
        public PriceDisplayConfig Price;
        
        /// <summary>
        /// The costs UI element.
        /// </summary>
        public GameObject CostsLabel;

        /// <summary>
        /// Processes the data.
        /// </summary>
        /// <param name="data">Data.</param>
        protected override void ProcessData(TradeNotificationData<ICard> data)
        {
            this.TitleLabel.text = data.Title;
            this.AdvisorTitle.text = data.Title;
            this.AdvisorContent.text = data.Content;
            // A null card leaves the previously shown card in place instead of clearing it.
            if (data.Offer != null)
            {
                this.OfferedCard.Card = data.Offer;
            }
            if (data.Request != null)
            {
                this.RequestedCard.Card = data.Request;
            }

            // An empty subtitle hides its label, but a later non-empty one does not show it again.
            // Reusing this notification therefore keeps the label hidden.
            if (this.LeftSubTitle != null && !string.IsNullOrEmpty(data.LeftSubTitle))
            {
                this.LeftSubTitle.text = data.LeftSubTitle;
            }
            else if (this.LeftSubTitle != null)
            {
                this.LeftSubTitle.gameObject.SetActive(false);
            }
            if (this.RightSubTitle != null && !string.IsNullOrEmpty(data.RightSubTitle))
            {
                this.RightSubTitle.text = data.RightSubTitle;
            }
            else if (this.RightSubTitle != null)
            {
                this.RightSubTitle.gameObject.SetActive(false);
            }

            // A missing price hides both the price display and its caption. When a price is
            // present, both are shown before the value is set.
            if (data.Price != null)
            {
                this.Price.gameObject.SetActive(true);
                this.CostsLabel.SetActive(true);
                this.Price.Price = data.Price;
            }
            else
            {
                this.Price.gameObject.SetActive(false);
                this.CostsLabel.SetActive(false);
            }
        }
    }
}
