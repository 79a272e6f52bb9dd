namespace GalsaNia.Quatatia.Input.Scripts
{
	/// <summary>
	/// A placement (or move) the player has made and the server has still to accept: the batch
	/// answer confirms it or rolls it back.
	/// </summary>
	public interface IPlacementInputMode
	{
		void ServerConfirmed();

		void ServerCanceled();
	}
}
