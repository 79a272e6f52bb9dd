/*
 * Bus message announcing an accepted trade offer; carries only its sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Trade.Messages
{
	public class TradeOfferAcceptedMessage : MessageBase
	{
		public TradeOfferAcceptedMessage (object sender) : base(sender)
		{
		}
	}
}
