using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.CardParts.DataTransfer
{
	/// <summary>
	/// Reply of CardParts.getCardParts: how many of each card part the player holds ({id, count,
	/// last_action}).
	/// </summary>
	public class GetCardPartsResponse : List<UserHasCardData>
	{
	}
}
