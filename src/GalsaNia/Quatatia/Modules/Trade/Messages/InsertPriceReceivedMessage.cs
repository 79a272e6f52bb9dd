/*
 * Bus message pairing an identifier string with a price; both are set only by the constructor.
 */
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Trade.Messages
{
	public class InsertPriceReceivedMessage : GalsaNia.Core.Messages.MessageBase {

	    public InsertPriceReceivedMessage(object sender, string identifier, IPrice price) : base(sender)
		{
			Identifier = identifier;
			Price = price;
		}

		public string Identifier { get; private set; }
		public IPrice Price { get; private set; }
	}
}
