// Stand-in for UnityEngine.Time: frame times set by the frame loop (UnityEngine.Player).
using System.Diagnostics;

namespace UnityEngine
{
	public static class Time
	{
		internal static readonly Stopwatch Clock = Stopwatch.StartNew();

		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1f;
		public static float realtimeSinceStartup => (float)Clock.Elapsed.TotalSeconds;
		public static float maximumDeltaTime { get; set; } = 1f / 3f;
	}
}
