namespace GalsaNia.Core.Utils
{
	/// <summary>
	/// Severity of a Logger message. Several names share a level; Verbose, log and UniverseCore
	/// are trace levels below DEBUG.
	/// </summary>
	public enum LogLevel
	{
		Verbose = 0,
		log = 1,
		UniverseCore = 2,
		DEBUG = 3,
		Debug = DEBUG,
		INFO = 4,
		Info = INFO,
		WARN = 5,
		Warning = WARN,
		LevelWarning = WARN,
		ERROR = 6,
		Error = ERROR,
		error = ERROR
	}
}
