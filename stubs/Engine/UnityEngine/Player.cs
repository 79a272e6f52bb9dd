// The engine's frame loop (stands in for the Unity player): runs frames at Application.targetFrameRate,
// calls the Unity messages and coroutines, and is the device: commands from stdin (tree, click, send,
// type, key, tap, wait, pause/resume (the app goes to the background and back), quit). See the README's "Start the game".
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace UnityEngine
{
	public static class Player
	{
		static readonly ConcurrentQueue<string> _commands = new ConcurrentQueue<string>();
		static readonly List<(Object obj, float due)> _destroyQueue = new List<(Object, float)>();
		static double _lastFrame = -1;
		static bool _quit;

		internal static void Quit() => _quit = true;

		internal static void ScheduleDestroy(Object obj, float delay) => _destroyQueue.Add((obj, Time.time + delay));

		static float FrameInterval => 1f / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 30);

		#region Loop

		/// <summary>Runs frames until quit (command, end of input or Application.Quit), applying stdin commands between frames.</summary>
		public static void Run()
		{
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = Console.In.ReadLine()) != null) _commands.Enqueue(line);
				_commands.Enqueue("quit");
			}) { IsBackground = true, Name = "device-input" };
			reader.Start();
			SendToAll("OnApplicationFocus", true);
			while (!_quit)
			{
				double start = Time.Clock.Elapsed.TotalSeconds;
				Frame();
				while (!_quit && _commands.TryDequeue(out string cmd)) Execute(cmd);
				Pace(start);
			}
			PlayerPrefs.Save();
		}

		static void Pace(double frameStart)
		{
			double left = frameStart + FrameInterval - Time.Clock.Elapsed.TotalSeconds;
			if (left > 0) Thread.Sleep(TimeSpan.FromSeconds(left));
		}

		/// <summary>Runs frames (in real time) until the condition holds or the seconds are up; returns the condition's value.</summary>
		public static bool RunUntil(Func<bool> condition, float seconds)
		{
			double end = Time.Clock.Elapsed.TotalSeconds + seconds;
			while (!condition())
			{
				if (_quit || Time.Clock.Elapsed.TotalSeconds >= end) return condition();
				double start = Time.Clock.Elapsed.TotalSeconds;
				Frame();
				Pace(start);
			}
			return true;
		}

		/// <summary>Runs one frame: Start, Update, coroutines, LateUpdate, OnGUI, end-of-frame coroutines, destroys.</summary>
		public static void Frame()
		{
			double now = Time.Clock.Elapsed.TotalSeconds;
			float dt = _lastFrame < 0 ? FrameInterval : (float)Math.Min(now - _lastFrame, Time.maximumDeltaTime);
			_lastFrame = now;
			Time.frameCount++;
			Time.unscaledDeltaTime = dt;
			Time.unscaledTime += dt;
			Time.deltaTime = dt * Time.timeScale;
			Time.time += Time.deltaTime;
			Input.BeginFrame();

			MonoBehaviour[] live = LiveBehaviours();
			foreach (MonoBehaviour mb in live)
			{
				if (!mb.Started && mb.isActiveAndEnabled)
				{
					mb.Started = true;
					Messages.Invoke(mb, "Start", null);
				}
			}
			Call(live, "Update");
			Coroutines.Tick(false);
			Call(LiveBehaviours(), "LateUpdate");
			GUILayout.BeginFrame();
			Call(LiveBehaviours(), "OnGUI");
			GUILayout.EndFrame();
			Coroutines.Tick(true);

			foreach (var entry in _destroyQueue.Where(d => d.due <= Time.time).ToArray())
			{
				_destroyQueue.Remove(entry);
				Object.DestroyNow(entry.obj);
			}
			Input.EndFrame();
		}

		static MonoBehaviour[] LiveBehaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in GameObject.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				foreach (Component c in go.ComponentList)
				{
					if (c is MonoBehaviour mb && mb.enabled) list.Add(mb);
				}
			}
			return list.ToArray();
		}

		static void Call(MonoBehaviour[] behaviours, string message)
		{
			foreach (MonoBehaviour mb in behaviours)
			{
				if (mb.isActiveAndEnabled && mb.Started) Messages.Invoke(mb, message, null);
			}
		}

		/// <summary>Sends OnApplicationPause/OnApplicationFocus to every live behaviour.</summary>
		public static void SendToAll(string message, bool value)
		{
			foreach (MonoBehaviour mb in LiveBehaviours()) Messages.Invoke(mb, message, value);
		}

		/// <summary>Destroys every object and clears the engine's state (for tests).</summary>
		public static void Reset()
		{
			foreach (GameObject root in GameObject.Roots()) root.DestroyTree();
			GameObject.ClearScene();
			Coroutines.Clear();
			_destroyQueue.Clear();
			while (_commands.TryDequeue(out _))
			{
			}
			_lastFrame = -1;
			_quit = false;
			// A reset is a new start of the program: the real time since startup counts from here.
			Time.Clock.Restart();
			Time.time = Time.unscaledTime = Time.deltaTime = Time.unscaledDeltaTime = 0f;
			Time.frameCount = 0;
			Time.timeScale = 1f;
			Input.Clear();
			GUILayout.Clear();
			Application.Clear();
			PlayerPrefs.Reload();
		}

		#endregion

		#region Device commands

		/// <summary>Runs one device command and returns (and prints) its confirmation or error.</summary>
		public static string Execute(string commandLine)
		{
			string line = (commandLine ?? "").Trim();
			string reply;
			try
			{
				reply = Dispatch(line);
			}
			catch (Exception e)
			{
				reply = "error: " + e.Message;
			}
			if (reply != null) Console.WriteLine(reply);
			return reply;
		}

		static string Dispatch(string line)
		{
			if (line.Length == 0) return null;
			int sp = line.IndexOf(' ');
			string verb = sp < 0 ? line : line.Substring(0, sp);
			string rest = sp < 0 ? "" : line.Substring(sp + 1).Trim();
			switch (verb)
			{
				case "tree":
					return Tree();
				case "click":
					if (rest.StartsWith("GUI/"))
					{
						GUILayout.Click(rest.Substring(4));
						return "ok: click " + rest;
					}
					GameObject target = FindPath(rest);
					if (target == null) return "error: no active object " + rest;
					target.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
					return "ok: click " + rest;
				case "send":
					int last = rest.LastIndexOf(' ');
					if (last < 0) return "error: usage send PATH METHOD";
					GameObject receiver = FindPath(rest.Substring(0, last));
					if (receiver == null) return "error: no active object " + rest.Substring(0, last);
					receiver.SendMessage(rest.Substring(last + 1), SendMessageOptions.DontRequireReceiver);
					return "ok: send " + rest;
				case "type":
					return Type(rest);
				case "key":
					if (!Enum.TryParse(rest, true, out KeyCode key)) return "error: unknown key " + rest;
					Input.Press(key);
					return "ok: key " + key;
				case "tap":
					string[] point = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
					if (point.Length != 2) return "error: usage tap X Y (a touch at screen point X Y; the camera stand-in looks down on the park, so that is park cell X,Y)";
					Input.Tap(new Vector3(float.Parse(point[0], CultureInfo.InvariantCulture), float.Parse(point[1], CultureInfo.InvariantCulture), 0f));
					return "ok: tap " + rest;
				case "wait":
					float seconds = float.Parse(rest, CultureInfo.InvariantCulture);
					RunUntil(() => false, seconds);
					return "ok: wait " + rest;
				case "pause":
				case "resume":
					SendToAll("OnApplicationPause", verb == "pause");
					return "ok: " + verb;
				case "quit":
					_quit = true;
					return "ok: quit";
				default:
					return "error: unknown command " + verb + " (tree | click PATH | send PATH METHOD | type PATH TEXT | key NAME | tap X Y | wait SECONDS | pause | resume | quit)";
			}
		}

		static string Type(string rest)
		{
			for (int i = rest.Length; i > 0; i = rest.LastIndexOf(' ', i - 1))
			{
				GameObject go = FindPath(rest.Substring(0, i));
				if (go == null) continue;
				string text = i < rest.Length ? rest.Substring(i + 1) : "";
				foreach (Component c in go.ComponentList)
				{
					foreach (string prop in new[] { "value", "text" })
					{
						PropertyInfo p = c.GetType().GetProperty(prop, BindingFlags.Public | BindingFlags.Instance);
						if (p != null && p.PropertyType == typeof(string) && p.CanWrite)
						{
							p.SetValue(c, text);
							return "ok: type " + c.GetType().Name + "." + prop + " = " + text;
						}
					}
				}
				return "error: no component with a string value/text on " + rest.Substring(0, i);
			}
			return "error: no active object in " + rest;
		}

		static IEnumerable<GameObject> ActiveTree()
		{
			foreach (GameObject root in GameObject.Roots())
			{
				if (!root.activeInHierarchy) continue;
				foreach (Transform t in root.GetComponentsInChildren<Transform>()) yield return t.gameObject;
			}
		}

		static GameObject FindPath(string path)
		{
			path = path.Trim().Trim('/');
			return ActiveTree().FirstOrDefault(g => DevicePath(g) == path);
		}

		/// <summary>
		/// The path as the device shows it: an object named like an active sibling before it gets
		/// "#N" (the N-th copy after the first), so each entry of a list of copies has a path of its own.
		/// </summary>
		static string DevicePath(GameObject go)
		{
			Transform parent = go.transform.parent;
			if (parent == null) return go.name;
			int copy = parent.Children().TakeWhile(t => t != go.transform).Count(t => t.name == go.name && t.gameObject.activeSelf);
			return DevicePath(parent.gameObject) + "/" + go.name + (copy > 0 ? "#" + copy : "");
		}

		static string Tree()
		{
			StringBuilder sb = new StringBuilder();
			foreach (GameObject go in ActiveTree())
			{
				sb.Append(DevicePath(go)).Append(" [");
				sb.Append(string.Join(", ", go.ComponentList.Select(Describe)));
				sb.AppendLine("]");
			}
			foreach (string button in GUILayout.LastButtons) sb.AppendLine("GUI/" + button);
			foreach (string label in GUILayout.LastLabels) sb.AppendLine("GUI label: " + label);
			return sb.ToString().TrimEnd();
		}

		static string Describe(Component c)
		{
			string text = c.GetType().Name;
			foreach (string prop in new[] { "text", "value" })
			{
				PropertyInfo p = c.GetType().GetProperty(prop, BindingFlags.Public | BindingFlags.Instance);
				if (p == null || p.GetIndexParameters().Length > 0) continue;
				if (p.PropertyType != typeof(string) && p.PropertyType != typeof(bool) && p.PropertyType != typeof(float) && p.PropertyType != typeof(int)) continue;
				object v;
				try
				{
					v = p.GetValue(c);
				}
				catch (Exception)
				{
					continue;
				}
				text += " " + prop + "=" + (v is string s ? "\"" + s.Replace("\n", "\\n") + "\"" : Convert.ToString(v, CultureInfo.InvariantCulture));
			}
			// The sprite a widget shows (NGUI's UISprite.spriteName), when it has one.
			if (c.GetType().GetField("spriteName")?.GetValue(c) is string sprite && sprite.Length > 0) text += " spriteName=\"" + sprite + "\"";
			// The sprite a park renderer shows (a pin's icon and background), when it has one.
			if (c is SpriteRenderer renderer && renderer.sprite != null) text += " sprite=\"" + renderer.sprite.name + "\"";
			return text;
		}

		#endregion
	}
}
