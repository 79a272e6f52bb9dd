namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// One extra value line of a popup, e.g. the XP it granted.
	/// </summary>
	public class PopupDisplayData
	{
		public enum ValueTypes
		{
			Xp
		}

		public string Value { get; set; }

		public ValueTypes ValueType { get; set; }

		public string Description { get; set; }
	}
}
