namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Type ids of backend notifications shared by several handlers.
	/// </summary>
	public static class BackendNotificationTemplate
	{
		/// <summary>
		/// Cards the game gives the player for free; Params "cards" holds their ids.
		/// </summary>
		public const int GIFT_CARD = 123;
	}
}
