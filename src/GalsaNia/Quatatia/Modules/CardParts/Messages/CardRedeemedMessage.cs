using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.CardParts.Messages
{
	/// <summary>
	/// Published when card parts were redeemed for their card or trashed; Card is the changed card.
	/// </summary>
	public class CardRedeemedMessage : MessageBase
	{
		public CardRedeemedMessage(object sender, ICard card) : base(sender)
		{
			Card = card;
		}

		public ICard Card { get; private set; }
	}
}
