namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Asks for a new user name: the title and text of a standard popup and an input; the OK
	/// button's callback reads the typed name from InputLabel.
	/// </summary>
	public class ChangeUserNameNotification : StandardNotification
	{
		#region Editor Public Members

		/// <summary>
		/// The label of the name input, holding what the player typed.
		/// </summary>
		public UILabel InputLabel;

		#endregion
	}
}
