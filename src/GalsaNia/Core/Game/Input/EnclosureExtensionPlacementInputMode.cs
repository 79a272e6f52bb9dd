using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Core.Game.Input
{
	/// <summary>
	/// Placing an enclosure extension (attachment card) at an enclosure. The enclosure sends the
	/// extension itself (createEnclosureAttachement); this mode only holds the card.
	/// </summary>
	public class EnclosureExtensionPlacementInputMode : InputMode
	{
		#region Constructor

		/// <summary>
		/// The shop passes true for the flag; its use is not known from the game.
		/// </summary>
		public EnclosureExtensionPlacementInputMode(ICard card, bool flag)
		{
			Card = card;
		}

		#endregion

		#region Public Members

		public ICard Card { get; private set; }

		#endregion
	}
}
