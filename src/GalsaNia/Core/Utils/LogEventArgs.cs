using System;

namespace GalsaNia.Core.Utils
{
	/// <summary>
	/// One Logger message and its level.
	/// </summary>
	public class LogEventArgs : EventArgs
	{
		public readonly string		message;
		public readonly LogLevel	level;

		public LogEventArgs( string message, LogLevel level )
		{
			this.message = message;
			this.level = level;
		}
	}
}
