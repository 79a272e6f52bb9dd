using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Core.Game.Input
{
	/// <summary>
	/// Placing path cells from a path card. The server action for a path is not known (no batch
	/// action for paths appears in the game), so this mode only holds the card.
	/// </summary>
	public class PathPlacementInputMode : InputMode
	{
		#region Constructor

		public PathPlacementInputMode(ICard card)
		{
			Card = card;
		}

		#endregion

		#region Public Members

		public ICard Card { get; private set; }

		#endregion
	}
}
