namespace GalsaNia.Quatatia.User
{
	/// <summary>
	/// The logged-in account as the server describes it.
	/// </summary>
	public interface IUser
	{
		#region Properties

		int Id { get; }

		string Username { get; set; }

		UserRole Role { get; }

		bool FriendFeatureEnabled { get; }

		#endregion
	}
}
