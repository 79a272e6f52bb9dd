// Stand-in for UnityEngine.Application: a desktop player (not editor, not mobile), log callbacks,
// persistentDataPath (GAME_DATA_PATH or a folder under the user's home), OpenURL logs, Quit ends the frame loop.
using System;
using System.IO;

namespace UnityEngine
{
	public static class Application
	{
		public delegate void LogCallback(string condition, string stackTrace, LogType type);

		static LogCallback _logCallbacks;

		public static event LogCallback logMessageReceived
		{
			add => _logCallbacks += value;
			remove => _logCallbacks -= value;
		}

		public static void RegisterLogCallback(LogCallback handler) => _logCallbacks = handler;

		internal static void Emit(string condition, string stackTrace, LogType type)
		{
			string prefix = type == LogType.Log ? "" : type + ": ";
			Console.WriteLine(prefix + condition + (type == LogType.Exception && Environment.GetEnvironmentVariable("GAME_STACKS") != null ? "\n" + stackTrace : ""));
			LogCallback callbacks = _logCallbacks;
			if (callbacks == null) return;
			try
			{
				callbacks(condition, stackTrace, type);
			}
			catch (Exception e)
			{
				Console.WriteLine("Exception in log callback: " + e);
			}
		}

		internal static void Clear()
		{
			_logCallbacks = null;
			targetFrameRate = -1;
		}

		public static bool isEditor => false;
		public static bool isMobilePlatform => false;
		public static bool isPlaying => true;
		public static bool isWebPlayer => false;
		/// <summary>
		/// Platform and system language are fixed values here. Unity reports the platform actually
		/// running and the operating system's language.
		/// </summary>
		public static RuntimePlatform platform => RuntimePlatform.WindowsPlayer;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>
		/// A fixed "1.0". Unity returns the version set in the project's player settings.
		/// </summary>
		public static string version => "1.0";
		public static string dataPath => AppContext.BaseDirectory;
		public static bool runInBackground { get; set; }

		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
				if (string.IsNullOrEmpty(path))
				{
					path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".game-player-data");
				}
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static string temporaryCachePath => Path.Combine(persistentDataPath, "cache");

		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);

		public static void Quit() => Player.Quit();
	}

	public enum RuntimePlatform
	{
		OSXEditor = 0,
		OSXPlayer = 1,
		WindowsPlayer = 2,
		WindowsEditor = 7,
		IPhonePlayer = 8,
		Android = 11,
		LinuxPlayer = 13,
		LinuxEditor = 16,
		WebGLPlayer = 17
	}
}
