using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.Breeding
{
	/// <summary>
	/// Card information of an animal card: the enclosure space the animal needs, as shown on the
	/// card.
	/// </summary>
	public class BreedingCardInfo : ICardInfo
	{
		public ICard Card { get; set; }

		public int parts { get; set; }

		public string RequiredSpace { get; set; }
	}
}
