/*
 * Fills a trade notification from backend data. It runs the base processing, writes the title to
 * two labels and shows the offered and requested cards when present. Subtitles are shown only when
 * they have text, and the price elements are hidden.
 */
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
    public class TradeBackendNotification : BackendNotification<TradeBackendNotificationData<ICard>>
    {
        public TradeCardViewModel OfferedCard;
        public TradeCardViewModel RequestedCard;
        public UILabel AdvisorTitle;
        public UILabel AdvisorContent;
        public UILabel LeftSubTitle;
        public UILabel RightSubTitle;
        public UILabel TitleLabel;
        public GameObject Price;
        public GameObject PriceLabel;

        protected override void ProcessData(TradeBackendNotificationData<ICard> data)
        {
            base.ProcessData(data);

            TitleLabel.text = data.Title;
            AdvisorTitle.text = data.Title;
            AdvisorContent.text = data.Content;
            // A null card fails the type test, so its view keeps its previous card.
            if (data.Offer is ICard)
                OfferedCard.Card = data.Offer;
            if (data.Request is ICard)
                RequestedCard.Card = data.Request;

            // Subtitle labels are optional; when assigned but given no text, the label's object is
            // hidden.
            if (LeftSubTitle != null && !string.IsNullOrEmpty(data.LeftSubTitle))
                LeftSubTitle.text = data.LeftSubTitle;
            else if(LeftSubTitle != null)
                LeftSubTitle.gameObject.SetActive(false);

            if (RightSubTitle != null && !string.IsNullOrEmpty(data.RightSubTitle))
                RightSubTitle.text = data.RightSubTitle;
            else if (RightSubTitle != null)
                RightSubTitle.gameObject.SetActive(false);

            // Whenever assigned, both price objects are always hidden.
            if (Price!= null)
                Price.SetActive(false);

            if (PriceLabel != null)
                PriceLabel.SetActive(false);
        }
    }
}
