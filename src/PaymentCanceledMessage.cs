/*
 * Bus message with no payload; subscribers get only its sender and its type.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Payment.Messages
{
public class PaymentCanceledMessage : MessageBase
{
	public PaymentCanceledMessage(object sender) : base(sender)
	{
	}
}
}
