using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Friends.Payment
{
	/// <summary>
	/// Answer to buying the completion of the open friend jobs of the visited park.
	/// </summary>
	public class CompleteFriendJobsResponse : PaymentResponse
	{
		public CompleteFriendJobsData Data { get; set; }
	}
}
