/*
 * Holds what a trade popup shows: title and text, the offered and requested tradables with a
 * subtitle each, and a price. ShowWhenWindowOpen always returns true, while priority, delay and
 * display in a foreign park can be set.
 */
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Trade
{
	public class TradeNotificationData<TTradable> : INotificationData where TTradable : ITradable
    {
        public string Title { get; set; }
        public string Content { get; set; }

        public PopupPriority Priority { get; set; }
        public bool ShowInForeignPark { get; set; }

        public bool ShowWhenWindowOpen
        {
            get { return true; }
        }

        public int Delay { get; set; }

        public TTradable Offer { get; set; }
        public TTradable Request { get; set; }

        public string LeftSubTitle { get; set; }
        public string RightSubTitle { get; set; }

        public IPrice Price { get; set; }
	}

}
