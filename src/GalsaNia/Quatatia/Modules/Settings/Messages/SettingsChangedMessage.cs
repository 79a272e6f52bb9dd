using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Settings.Messages
{
	/// <summary>
	/// Published when new account settings arrived.
	/// </summary>
	public class SettingsChangedMessage : MessageBase
	{
		public SettingsChangedMessage(object sender, IUserSettings settings) : base(sender)
		{
			Settings = settings;
		}

		public IUserSettings Settings { get; private set; }
	}
}
