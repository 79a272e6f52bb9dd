namespace GalsaNia.Quatatia.Modules.Friends
{
	/// <summary>
	/// Whether the receiver has opened a mail.
	/// </summary>
	public enum FriendMessageState
	{
		New,
		Read
	}
}
