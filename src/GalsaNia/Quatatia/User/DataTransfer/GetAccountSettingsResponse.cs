using GalsaNia.Quatatia.Modules.Settings;

namespace GalsaNia.Quatatia.User.DataTransfer
{
	/// <summary>
	/// Reply of user.getAccountSettings: the account (id, name, role) and its settings.
	/// </summary>
	public class GetAccountSettingsResponse : IUser, IUserSettings
	{
		public int Id { get; set; }

		public string Username { get; set; }

		public UserRole Role { get; set; }

		public bool FriendFeatureEnabled { get; set; }

		public bool UsernameValidated { get; set; }

		public bool HasPaidPremium { get; set; }

		public VisitorCap VisitorCapLevel { get; set; }
	}
}
