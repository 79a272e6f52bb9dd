using GalsaNia.Core.Game;

namespace GalsaNia.Quatatia.Input.Scripts
{
	/// <summary>
	/// A placement (or move) the player drops on a cell and the server has still to accept: the
	/// batch answer confirms it or rolls it back.
	/// </summary>
	public interface IPlacementInputMode
	{
		/// <summary>
		/// Puts the placement on the touched cell; false while the spot is refused and the mode runs on.
		/// </summary>
		bool Drop(Cell cell);

		void ServerConfirmed();

		void ServerCanceled();
	}
}
