using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Friends.Payment
{
	/// <summary>
	/// Answer to buying the completion of the open friend jobs of all friends.
	/// </summary>
	public class CompleteAllFriendJobsResponse : PaymentResponse
	{
		public CompleteFriendJobsData Data { get; set; }
	}
}
