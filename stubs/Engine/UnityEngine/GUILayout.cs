// Stand-in for UnityEngine's immediate-mode GUI (GUILayout, GUILayoutOption, GUI, Screen): buttons and labels
// drawn in a frame are recorded for the device's `tree`; `click GUI/<label>` makes the button return true once.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class GUILayout
	{
		static readonly List<string> _buttons = new List<string>();
		static readonly List<string> _labels = new List<string>();
		static readonly HashSet<string> _clicks = new HashSet<string>();

		internal static string[] LastButtons { get; private set; } = new string[0];
		internal static string[] LastLabels { get; private set; } = new string[0];

		internal static void Click(string label)
		{
			lock (_clicks) _clicks.Add(label);
		}

		internal static void BeginFrame()
		{
			_buttons.Clear();
			_labels.Clear();
		}

		internal static void EndFrame()
		{
			LastButtons = _buttons.ToArray();
			LastLabels = _labels.ToArray();
		}

		internal static void Clear()
		{
			BeginFrame();
			EndFrame();
			lock (_clicks) _clicks.Clear();
		}

		public static bool Button(string text, params GUILayoutOption[] options)
		{
			_buttons.Add(text);
			lock (_clicks) return _clicks.Remove(text);
		}

		public static void Label(string text, params GUILayoutOption[] options) => _labels.Add(text);

		public static void BeginArea(Rect screenRect)
		{
		}

		public static void EndArea()
		{
		}

		/// <summary>
		/// Gives back the position it was passed, unlike Unity, which returns the scrolled
		/// position.
		/// </summary>
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) => scrollPosition;

		public static void EndScrollView()
		{
		}

		public static void BeginVertical(params GUILayoutOption[] options)
		{
		}

		public static void EndVertical()
		{
		}

		public static void BeginHorizontal(params GUILayoutOption[] options)
		{
		}

		public static void EndHorizontal()
		{
		}

		public static GUILayoutOption Width(float width) => new GUILayoutOption();
		public static GUILayoutOption Height(float height) => new GUILayoutOption();
	}

	public sealed class GUILayoutOption
	{
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed values here, unlike Unity, which reports the current screen or window size.
		/// </summary>
		public static int width => 1280;
		public static int height => 720;
		public static float dpi => 96f;
		public static bool fullScreen { get; set; }
		public static int sleepTimeout { get; set; }
	}
}
