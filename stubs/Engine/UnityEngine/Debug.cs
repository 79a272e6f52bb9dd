// Stand-in for UnityEngine.Debug: writes to stdout and passes each message to Application's log callbacks.
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static bool isDebugBuild => true;

		public static void Log(object message) => Write(message, LogType.Log);
		public static void LogWarning(object message) => Write(message, LogType.Warning);
		public static void LogError(object message) => Write(message, LogType.Error);
		/// <summary>
		/// The context object is dropped here, unlike Unity, which uses it to link the console
		/// entry to that object.
		/// </summary>
		public static void Log(object message, Object context) => Write(message, LogType.Log);
		public static void LogWarning(object message, Object context) => Write(message, LogType.Warning);
		public static void LogError(object message, Object context) => Write(message, LogType.Error);
		public static void LogFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Log);
		public static void LogErrorFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Error);
		public static void LogWarningFormat(string format, params object[] args) => Write(string.Format(format, args), LogType.Warning);

		public static void LogException(Exception exception)
		{
			Application.Emit(exception.GetType().Name + ": " + exception.Message, exception.StackTrace ?? "", LogType.Exception);
		}

		public static void Assert(bool condition)
		{
			if (!condition) Write("Assertion failed", LogType.Assert);
		}

		static void Write(object message, LogType type)
		{
			Application.Emit(message == null ? "Null" : message.ToString(), type == LogType.Log ? "" : Environment.StackTrace, type);
		}

		/// <summary>
		/// Draws nothing in this stub, unlike Unity, which shows the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end)
		{
		}

		public static void DrawLine(Vector3 start, Vector3 end, Color color)
		{
		}
	}

	public enum LogType
	{
		Error,
		Assert,
		Warning,
		Log,
		Exception
	}
}
