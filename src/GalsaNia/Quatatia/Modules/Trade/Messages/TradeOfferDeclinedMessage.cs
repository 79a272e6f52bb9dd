/*
 * Bus message announcing a declined trade offer; carries only its sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Trade.Messages
{
	public class TradeOfferDeclinedMessage : MessageBase
	{
		public TradeOfferDeclinedMessage (object sender) : base(sender)
		{
		}
	}
}
