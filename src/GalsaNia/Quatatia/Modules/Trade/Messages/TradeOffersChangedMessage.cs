/*
 * Bus message signalling that trade offers changed; carries only its sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Trade.Messages
{
	public class TradeOffersChangedMessage : MessageBase
	{
		public TradeOffersChangedMessage(object sender) : base(sender) {}
	}
}
