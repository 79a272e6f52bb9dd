// Stand-in for UnityEngine.GameObject: a node of the scene hierarchy holding components; active state,
// component lookup (no Component constraint: interfaces are asked for), SendMessage and blank placeholders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		#region Scene registry

		static readonly List<GameObject> _scene = new List<GameObject>();

		internal static GameObject[] SceneObjects()
		{
			lock (_scene) return _scene.ToArray();
		}

		internal static IEnumerable<GameObject> Roots() => SceneObjects().Where(g => g.transform.parent == null);

		internal static void ClearScene()
		{
			lock (_scene) _scene.Clear();
		}

		#endregion

		internal readonly List<Component> ComponentList = new List<Component>();
		bool _activeSelf = true;
		internal bool IsAsset;
		int _placeholderDepth = -1;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name) : this(name, false, null)
		{
		}

		public GameObject(string name, params Type[] components) : this(name, false, null)
		{
			foreach (Type t in components) AddComponent(t);
		}

		internal GameObject(string name, bool asset, Transform parent)
		{
			this.name = name;
			IsAsset = asset;
			Transform t = new Transform();
			t.Attach(this);
			ComponentList.Add(t);
			if (parent != null) t.SetParent(parent, false);
			if (asset) return;
			lock (_scene) _scene.Add(this);
		}

		public Transform transform => (Transform)ComponentList[0];
		public GameObject gameObject => this;
		/// <summary>
		/// Any int is stored here, unlike Unity, which rejects layers outside 0 to 31 with an
		/// error.
		/// </summary>
		public int layer { get; set; }
		public bool isStatic { get; set; }
		public string tag { get; set; } = "Untagged";

		#region Placeholders

		/// <summary>True for a blank stand-in of a prefab that would come from the editor or an asset bundle.</summary>
		public bool isPlaceholder => _placeholderDepth >= 0;

		/// <summary>
		/// Makes a blank placeholder prefab (outside the scene, like a loaded prefab asset; Instantiate puts
		/// a copy into the scene). It answers GetComponent&lt;T&gt;() by adding a blank T, and components added
		/// to it get blank placeholders for their unset serialized Component/GameObject fields.
		/// </summary>
		public static GameObject CreatePlaceholder(string name)
		{
			GameObject go = new GameObject(name, true, null);
			go._placeholderDepth = 0;
			return go;
		}

		internal const int MaxPlaceholderDepth = 3;

		internal GameObject CreatePlaceholderChild(string childName)
		{
			GameObject child = new GameObject(childName, IsAsset, transform);
			child._placeholderDepth = _placeholderDepth + 1;
			return child;
		}

		internal int PlaceholderDepth { get => _placeholderDepth; set => _placeholderDepth = value; }

		#endregion

		#region Activity

		public bool activeSelf => _activeSelf;

		public bool activeInHierarchy => _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public bool active { get => activeInHierarchy; set => SetActive(value); }

		public void SetActive(bool value)
		{
			if (_activeSelf == value) return;
			bool was = activeInHierarchy;
			_activeSelf = value;
			if (was != activeInHierarchy) PropagateActive(activeInHierarchy);
		}

		internal void PropagateActive(bool nowActive)
		{
			if (IsAsset) return;
			foreach (Component c in ComponentList.ToArray())
			{
				if (c is MonoBehaviour mb)
				{
					if (nowActive) mb.Activate();
					else mb.Deactivate(true);
				}
			}
			foreach (Transform child in transform.Children())
			{
				if (child.gameObject._activeSelf) child.gameObject.PropagateActive(nowActive);
			}
		}

		#endregion

		#region Components

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type type)
		{
			foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
			{
				if (GetComponent(required.m_Type0) == null) AddComponent(required.m_Type0);
			}
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			ComponentList.Add(c);
			if (isPlaceholder) Placeholders.Fill(c);
			if (!IsAsset && activeInHierarchy && c is MonoBehaviour mb) mb.Activate();
			return c;
		}

		/// <summary>Adds a component without lifecycle calls (used by Instantiate before the copy wakes up).</summary>
		internal Component AddComponentQuiet(Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.Attach(this);
			ComponentList.Add(c);
			return c;
		}

		internal void RemoveComponent(Component c)
		{
			if (c is Transform) return;
			if (c is MonoBehaviour mb) mb.Deactivate(false);
			ComponentList.Remove(c);
			c._destroyed = true;
		}

		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));

		public Component GetComponent(Type type)
		{
			foreach (Component c in ComponentList)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			return isPlaceholder ? Placeholders.AddFor(this, type) : null;
		}

		public Component GetComponent(string type) => ComponentList.FirstOrDefault(c => c.GetType().Name == type);

		public T[] GetComponents<T>() => ComponentList.OfType<T>().ToArray();

		public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			T found = GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
			if (found == null && isPlaceholder) return (T)(object)Placeholders.AddFor(this, typeof(T));
			return found;
		}

		public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			List<T> list = new List<T>();
			CollectInChildren(list, includeInactive);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list, bool includeInactive)
		{
			if (!includeInactive && !activeInHierarchy) return;
			list.AddRange(ComponentList.OfType<T>());
			foreach (Transform child in transform.Children()) child.gameObject.CollectInChildren(list, includeInactive);
		}

		public T GetComponentInParent<T>()
		{
			// Walks up through inactive parents as well, unlike Unity's default
			// GetComponentInParent, which skips inactive objects.
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.ComponentList.OfType<T>().FirstOrDefault();
				if (c != null) return c;
			}
			return default(T);
		}

		#endregion

		#region Messages

		public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);

		public void SendMessage(string methodName, object value) => SendMessage(methodName, value, SendMessageOptions.RequireReceiver);

		public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);

		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			foreach (Component c in ComponentList.ToArray())
			{
				if (c is MonoBehaviour mb && Messages.Invoke(mb, methodName, value)) received = true;
			}
			if (!received && options == SendMessageOptions.RequireReceiver)
			{
				Debug.LogWarning("SendMessage " + methodName + " has no receiver!");
			}
		}

		public void BroadcastMessage(string methodName) => BroadcastMessage(methodName, null, SendMessageOptions.RequireReceiver);

		public void BroadcastMessage(string methodName, object parameter) => BroadcastMessage(methodName, parameter, SendMessageOptions.RequireReceiver);

		public void BroadcastMessage(string methodName, SendMessageOptions options) => BroadcastMessage(methodName, null, options);

		public void BroadcastMessage(string methodName, object parameter, SendMessageOptions options)
		{
			if (!activeInHierarchy) return;
			// Every level is sent with DontRequireReceiver, and options is only passed down, so a
			// missing receiver never logs a warning here, unlike Unity under RequireReceiver.
			SendMessage(methodName, parameter, SendMessageOptions.DontRequireReceiver);
			foreach (Transform child in transform.Children()) child.gameObject.BroadcastMessage(methodName, parameter, options);
		}

		#endregion

		/// <summary>Finds an active object by name, or by path ("Root/Child") from a root.</summary>
		public static GameObject Find(string name)
		{
			string path = name.TrimStart('/');
			foreach (GameObject root in Roots())
			{
				if (!root.activeInHierarchy) continue;
				if (path.Contains('/'))
				{
					string[] parts = path.Split(new[] { '/' }, 2);
					if (root.name != parts[0]) continue;
					Transform t = root.transform.Find(parts[1]);
					if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
				}
				else
				{
					GameObject hit = root.GetComponentsInChildren<Transform>().Select(t => t.gameObject).FirstOrDefault(g => g.name == path);
					if (hit != null) return hit;
				}
			}
			return null;
		}

		internal void DestroyTree()
		{
			if (_destroyed) return;
			foreach (Transform child in transform.Children()) child.gameObject.DestroyTree();
			foreach (Component c in ComponentList.ToArray())
			{
				if (c is MonoBehaviour mb) mb.Deactivate(false);
			}
			transform.SetParent(null, false);
			foreach (Component c in ComponentList) c._destroyed = true;
			_destroyed = true;
			lock (_scene) _scene.Remove(this);
		}
	}
}
