namespace GalsaNia.Quatatia.Modules.Settings
{
	/// <summary>
	/// Keeps the account settings the user manager received last.
	/// </summary>
	public class SettingsManager : ISettingsManager
	{
		public IUserSettings Settings { get; set; }
	}
}
