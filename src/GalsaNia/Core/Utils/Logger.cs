using System;
using System.Diagnostics;

namespace GalsaNia.Core.Utils
{
	/// <summary>
	/// The game's log. Every message is raised as LoggingMessage with its level; the scene's
	/// UnityLogger writes them to the engine's Debug log (an ERROR there reaches Bootstrap's
	/// error report) and Bootstrap keeps them for its debug console.
	/// </summary>
	public static class Logger
	{
		#region Private Members

		private static readonly Stopwatch _timer = Stopwatch.StartNew();

		#endregion


		#region Public Members

		public static event EventHandler<LogEventArgs> LoggingMessage;

		public static void Log( object message )
		{
			Log( message, LogLevel.INFO );
		}

		public static void Log( object message, LogLevel level )
		{
			EventHandler<LogEventArgs> handler = LoggingMessage;
			if ( handler != null )
			{
				handler( null, new LogEventArgs( message == null ? "null" : message.ToString(), level ) );
			}
		}

		/// <summary>
		/// Restarts the clock that TimeLog reports.
		/// </summary>
		public static void ResetTime()
		{
			_timer.Reset();
			_timer.Start();
		}

		/// <summary>
		/// Logs the message with the milliseconds since the last ResetTime, at trace level.
		/// </summary>
		public static void TimeLog( string message )
		{
			Log( message + " (" + _timer.ElapsedMilliseconds + " ms)", LogLevel.log );
		}

		#endregion
	}
}
