using GalsaNia.Quatatia.Modules.Error;

namespace GalsaNia.Quatatia.Modules.Notifications
{
	/// <summary>
	/// Error popup telling that this game version is no longer accepted; start stops behind it.
	/// </summary>
	public class InvalidGameVersionNotification : ErrorNotification
	{
	}
}
