namespace GalsaNia.Core.Game.Input
{
	/// <summary>
	/// Holds the one running input mode: starting a mode stops the previous one first.
	/// </summary>
	public class InputManager : IInputManager
	{
		#region Properties

		public InputMode CurrentMode { get; private set; }

		#endregion


		#region Public Members

		public void StartInputMode(InputMode mode)
		{
			if (CurrentMode != null)
			{
				StopInputMode(CurrentMode);
			}

			CurrentMode = mode;
			if (mode != null)
			{
				mode.Manager = this;
				mode.Start();
			}
		}

		public void StopInputMode(InputMode mode)
		{
			if (mode == null || mode != CurrentMode)
			{
				return;
			}

			CurrentMode = null;
			mode.Stop();
		}

		#endregion
	}
}
