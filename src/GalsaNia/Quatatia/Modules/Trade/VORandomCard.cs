using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.Trade
{
	/// <summary>
	/// Stands for "any card of this rarity" on the requested side of a trade; it has no id (0) and
	/// its name is a localisation key such as random_part_rare.
	/// </summary>
	public class VORandomCard : VOCard
	{
		public VORandomCard(string name, CardRarity? rarity)
		{
			this.name = name;
			this.rarity = rarity;
		}
	}
}
