namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// One library entry of getLibraryCards: how many of a card the player holds and when it was
	/// last used.
	/// </summary>
	public class UserHasCardData
	{
		#region Fields

		public int id { get; set; }

		public int? count { get; set; }

		public int? last_action { get; set; }

		public int? xp_count { get; set; }

		public bool? built { get; set; }

		public bool man_unlocked { get; set; }

		#endregion
	}
}
