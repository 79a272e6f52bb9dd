namespace GalsaNia.Quatatia.Modules.Settings
{
	/// <summary>
	/// The account settings the game reads (user.getAccountSettings).
	/// </summary>
	public interface IUserSettings
	{
		bool FriendFeatureEnabled { get; set; }

		bool UsernameValidated { get; set; }

		bool HasPaidPremium { get; }

		VisitorCap VisitorCapLevel { get; }
	}
}
