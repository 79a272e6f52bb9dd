using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.CardParts.Messages
{
	/// <summary>
	/// Published when completing card parts was refused or failed.
	/// </summary>
	public class CardPartPurchaseFailedMessage : MessageBase
	{
		public CardPartPurchaseFailedMessage(object sender) : base(sender)
		{
		}
	}
}
