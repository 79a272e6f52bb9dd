namespace GalsaNia.Core.Game.Input
{
	/// <summary>
	/// Runs the current input mode of the park.
	/// </summary>
	public interface IInputManager
	{
		InputMode CurrentMode { get; }

		void StartInputMode(InputMode mode);

		void StopInputMode(InputMode mode);
	}
}
