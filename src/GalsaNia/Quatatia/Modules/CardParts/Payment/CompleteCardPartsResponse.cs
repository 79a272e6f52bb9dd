using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.CardParts.Payment
{
	/// <summary>
	/// Reply of CardParts.completeCard: Data holds the completed part's new count.
	/// </summary>
	public class CompleteCardPartsResponse : PaymentResponse
	{
		public UserHasCardData Data { get; set; }
	}
}
