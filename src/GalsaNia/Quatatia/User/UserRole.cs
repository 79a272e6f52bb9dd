namespace GalsaNia.Quatatia.User
{
	/// <summary>
	/// The role the server gives an account; admins get debug access.
	/// </summary>
	public enum UserRole
	{
		User,
		Admin
	}
}
