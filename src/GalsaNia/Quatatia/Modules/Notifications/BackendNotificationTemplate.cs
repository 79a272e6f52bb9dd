namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Type ids of server notifications whose handlers are not in the managers' own constants.
	/// The ids are this client's and the server stand-in's choice (no other source names them); they
	/// keep clear of the ids the managers define (100-131, 170, 181-183, 236, 440).
	/// </summary>
	public static class BackendNotificationTemplate
	{
		/// <summary>
		/// Free cards given to the player (the card manager shows them and refreshes the library).
		/// </summary>
		public const int GIFT_CARD = 140;
	}
}
