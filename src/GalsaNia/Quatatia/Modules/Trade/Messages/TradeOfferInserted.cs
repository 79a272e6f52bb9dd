/*
 * Bus message for an inserted trade offer, with a settable Tradet flag.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Trade.Messages
{
	public class TradeOfferInserted : MessageBase
	{
		public TradeOfferInserted (object sender) : base(sender)
		{
		}

		public bool Tradet { get; set; }
	}
}
