namespace GalsaNia.Quatatia.Modules.Settings
{
	/// <summary>
	/// Holds the player's account settings; null until they arrived from the server.
	/// </summary>
	public interface ISettingsManager
	{
		IUserSettings Settings { get; set; }
	}
}
