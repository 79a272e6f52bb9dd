/*
 * Bus message with no payload beyond the object that sent it.
 */
using GalsaNia.Core.Messages;

public class PremiumPaymentSucceededMessage : MessageBase
{
	public PremiumPaymentSucceededMessage(object sender)
		: base(sender)
	{
	}
}
