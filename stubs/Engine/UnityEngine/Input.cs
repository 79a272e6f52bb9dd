// Stand-in for UnityEngine.Input: keys come from the device's `key NAME` command (GetKeyUp true for one frame),
// a touch (mouse button 0 down and up at mousePosition, for one frame) from its `tap X Y` command.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> _pending = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> _up = new HashSet<KeyCode>();
		static Vector3? _pendingTap;
		static bool _tapped;

		internal static void Press(KeyCode key)
		{
			lock (_pending) _pending.Add(key);
		}

		/// <summary>A touch at the screen point in the next frame.</summary>
		internal static void Tap(Vector3 point)
		{
			lock (_pending) _pendingTap = point;
		}

		internal static void BeginFrame()
		{
			lock (_pending)
			{
				_up.UnionWith(_pending);
				_pending.Clear();
				if (_pendingTap.HasValue)
				{
					mousePosition = _pendingTap.Value;
					_tapped = true;
					_pendingTap = null;
				}
			}
		}

		internal static void EndFrame()
		{
			_up.Clear();
			_tapped = false;
		}

		internal static void Clear()
		{
			_up.Clear();
			_tapped = false;
			mousePosition = Vector3.zero;
			lock (_pending)
			{
				_pending.Clear();
				_pendingTap = null;
			}
		}

		public static bool GetKeyUp(KeyCode key) => _up.Contains(key);
		public static bool GetKeyDown(KeyCode key) => _up.Contains(key);
		public static bool GetKey(KeyCode key) => false;
		public static bool GetMouseButton(int button) => false;
		public static bool GetMouseButtonDown(int button) => button == 0 && _tapped;
		public static bool GetMouseButtonUp(int button) => button == 0 && _tapped;
		public static Vector3 mousePosition { get; private set; }
		public static int touchCount => 0;
	}

	public enum KeyCode
	{
		None = 0,
		Backspace = 8,
		Tab = 9,
		Return = 13,
		Escape = 27,
		Space = 32,
		Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		UpArrow = 273, DownArrow, RightArrow, LeftArrow,
		F1 = 282, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12
	}
}
