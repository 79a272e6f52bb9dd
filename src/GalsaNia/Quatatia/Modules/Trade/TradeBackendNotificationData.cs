/*
 * Adds to backend notification data the two tradables of a trade, the offered one and the
 * requested one, with a subtitle for each side.
 */
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;


namespace GalsaNia.Quatatia.Modules.Trade
{
	public class TradeBackendNotificationData<TTradable> : BackendNotificationData where TTradable : ITradable
    {       
        public TTradable Offer { get; set; }

        public TTradable Request { get; set; }

        public string LeftSubTitle { get; set; }
        public string RightSubTitle { get; set; }
    }
}
