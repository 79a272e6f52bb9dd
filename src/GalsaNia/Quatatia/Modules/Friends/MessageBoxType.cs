/*
 * Tells which mailbox a mail, or a fetched page of mails, belongs to.
 */
namespace GalsaNia.Quatatia.Modules.Friends
{
	public enum MessageBoxType
	{
		Inbox,
		Outbox
	}
}
