using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// Builds the card information it is responsible for from a card's extra JSON fields, or
	/// returns null when the card has none of it.
	/// </summary>
	public delegate ICardInfo CardInfoHandler(JObject cardInfoToken);
}
