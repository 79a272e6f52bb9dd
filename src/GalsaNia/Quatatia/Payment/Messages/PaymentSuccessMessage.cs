/*
 * Three generic bus messages keyed by a payment response type, so subscribers can listen per
 * response type. Only the success message carries the response itself; the performed and fail
 * messages carry just their sender.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Payment.Messages
{
	public class PaymentSuccessMessage<TResponse> : MessageBase where TResponse : PaymentResponse
	{
		public TResponse Response { get; set; }

		public PaymentSuccessMessage(object sender, TResponse response)
			: base(sender)
		{
			Response = response;
		}
	}
	public class PaymentPerformedMessage<TResponse> : MessageBase where TResponse : PaymentResponse
	{
		public PaymentPerformedMessage(object sender)
			: base(sender)
		{
		}
	}
	public class PaymentFailMessage<TResponse> : MessageBase where TResponse : PaymentResponse
	{
		public PaymentFailMessage(object sender)
			: base(sender)
		{
		}
	}
}
