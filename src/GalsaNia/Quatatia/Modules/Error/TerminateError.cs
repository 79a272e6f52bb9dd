namespace GalsaNia.Quatatia.Modules.Error
{
	/// <summary>
	/// Why the game has to end and restart: it picks the text of the terminate dialog.
	/// </summary>
	public enum TerminateError
	{
		CriticalCommunicationTimeout,
		CriticalCommunicationFault,
		UncaughtException
	}
}
