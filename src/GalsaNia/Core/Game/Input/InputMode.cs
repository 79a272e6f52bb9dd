namespace GalsaNia.Core.Game.Input
{
	/// <summary>
	/// One way the player's input on the park is handled (placing a card, moving an entity ...).
	/// The input manager runs one mode at a time: Start when it begins, Stop when another
	/// replaces it or it ends itself with Finish.
	/// </summary>
	public abstract class InputMode
	{
		#region Properties

		public IInputManager Manager { get; set; }

		#endregion


		#region Public Members

		public virtual void Start()
		{
		}

		public virtual void Stop()
		{
		}

		/// <summary>
		/// Ends this mode; the manager falls back to no mode.
		/// </summary>
		public void Finish()
		{
			if (Manager != null)
			{
				Manager.StopInputMode(this);
			}
		}

		#endregion
	}
}
