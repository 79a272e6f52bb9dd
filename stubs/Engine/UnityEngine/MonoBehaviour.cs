// Stand-in for UnityEngine.MonoBehaviour: the Unity messages (found by reflection, private too, like Unity)
// Awake, OnEnable, Start, Update, LateUpdate, OnDisable, OnDestroy ... and coroutines.
using System;
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool Awoken;
		internal bool Started;
		bool _live;

		public bool useGUILayout { get; set; } = true;

		/// <summary>Awake (once), then OnEnable when enabled; called when the object becomes active in the scene.</summary>
		internal void Activate()
		{
			if (_destroyed) return;
			if (!Awoken)
			{
				Awoken = true;
				Messages.Invoke(this, "Awake", null);
			}
			if (enabled && !_live && gameObject.activeInHierarchy && !_destroyed)
			{
				_live = true;
				Messages.Invoke(this, "OnEnable", null);
			}
		}

		/// <summary>OnDisable (and, when destroyed, OnDestroy); coroutines stop as in Unity.</summary>
		internal void Deactivate(bool onlyDisable)
		{
			if (_live)
			{
				_live = false;
				Messages.Invoke(this, "OnDisable", null);
			}
			StopAllCoroutines();
			if (!onlyDisable && Awoken)
			{
				Messages.Invoke(this, "OnDestroy", null);
			}
		}

		internal void EnabledChanged()
		{
			if (gameObject == null || gameObject.IsAsset || !gameObject.activeInHierarchy || !Awoken) return;
			if (enabled && !_live)
			{
				_live = true;
				Messages.Invoke(this, "OnEnable", null);
			}
			else if (!enabled && _live)
			{
				_live = false;
				Messages.Invoke(this, "OnDisable", null);
			}
		}

		#region Coroutines

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (gameObject == null || !gameObject.activeInHierarchy || gameObject.IsAsset)
			{
				Debug.LogWarning("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine co = new Coroutine(this, routine);
			Coroutines.Start(co);
			return co;
		}

		public Coroutine StartCoroutine(string methodName)
		{
			return StartCoroutine((IEnumerator)Messages.Find(GetType(), methodName, 0).Invoke(this, null));
		}

		public void StopCoroutine(Coroutine routine) => Coroutines.Stop(routine);

		public void StopCoroutine(IEnumerator routine) => Coroutines.Stop(this, routine);

		public void StopAllCoroutines() => Coroutines.StopAll(this);

		#endregion

		/// <summary>
		/// Runs as a coroutine here, so StopAllCoroutines or deactivation cancels it, and an
		/// inactive object only logs the start warning, unlike Unity, where Invoke is separate from
		/// coroutines.
		/// </summary>
		public void Invoke(string methodName, float time) => StartCoroutine(InvokeLater(methodName, time));

		IEnumerator InvokeLater(string methodName, float time)
		{
			yield return new WaitForSeconds(time);
			Messages.Invoke(this, methodName, null);
		}

		public static void print(object message) => Debug.Log(message);
	}
}
