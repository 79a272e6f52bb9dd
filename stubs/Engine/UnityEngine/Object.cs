// Stand-in for UnityEngine.Object: the base of every engine object (name, destroyed-is-null, Instantiate, Destroy, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int _nextId = 1;
		internal bool _destroyed;
		readonly int _id = System.Threading.Interlocked.Increment(ref _nextId);

		public virtual string name { get; set; }

		public int GetInstanceID() => _id;

		public static implicit operator bool(Object o) => !ReferenceEquals(o, null) && !o._destroyed;

		public static bool operator ==(Object a, Object b)
		{
			bool aNull = !a, bNull = !b;
			if (aNull || bNull) return aNull && bNull;
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) => !(a == b);

		public override bool Equals(object other) => other is Object o ? this == o : other == null && !this;

		public override int GetHashCode() => _id;

		public override string ToString() => (name ?? "") + " (" + GetType().FullName + ")";

		#region Instantiate

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null);

		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent);

		public static Object Instantiate(Object original) => Clone(original, null);

		public static Object Instantiate(Object original, Transform parent) => Clone(original, parent);

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			Object copy = Clone(original, null);
			Transform t = (copy as GameObject)?.transform ?? (copy as Component)?.transform;
			if (t != null)
			{
				t.position = position;
				t.rotation = rotation;
			}
			return copy;
		}

		static Object Clone(Object original, Transform parent)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (original is GameObject go) return ObjectCloner.CloneTree(go, parent);
			if (original is Component c)
			{
				GameObject copy = ObjectCloner.CloneTree(c.gameObject, parent, c, out Component mapped);
				return mapped;
			}
			Object clone = (Object)original.MemberwiseClone();
			clone._destroyed = false;
			clone.name = original.name + "(Clone)";
			return clone;
		}

		#endregion

		#region Destroy

		public static void Destroy(Object obj) => Destroy(obj, 0f);

		public static void Destroy(Object obj, float t)
		{
			if (!obj) return;
			Player.ScheduleDestroy(obj, t);
		}

		public static void DestroyImmediate(Object obj) => DestroyNow(obj);

		/// <summary>
		/// The allowDestroyingAssets flag is ignored here; Unity refuses to destroy an asset unless
		/// it is true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets) => DestroyNow(obj);

		internal static void DestroyNow(Object obj)
		{
			if (!obj) return;
			if (obj is GameObject go) go.DestroyTree();
			else if (obj is Transform tr) tr.gameObject.DestroyTree();
			else if (obj is Component c) c.gameObject.RemoveComponent(c);
			else obj._destroyed = true;
		}

		/// <summary>
		/// Does nothing in this stub; Unity keeps the object alive through scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
		}

		#endregion

		#region Find

		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));

		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();

		public static Object FindObjectOfType(Type type) => FindObjectsOfType(type).FirstOrDefault();

		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.SceneObjects())
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.ComponentList)
				{
					if (type.IsInstanceOfType(c)) found.Add(c);
				}
			}
			return found.ToArray();
		}

		#endregion
	}
}
