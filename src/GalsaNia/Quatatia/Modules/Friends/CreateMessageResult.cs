namespace GalsaNia.Quatatia.Modules.Friends
{
	/// <summary>
	/// Outcome of sending a mail; a failed request is reported as ERROR_CONNECTION_FAULT.
	/// </summary>
	public enum CreateMessageResult
	{
		SUCCESS,
		ERROR_UNKNOWN_RECIPIENT,
		ERROR_CONNECTION_FAULT
	}
}
