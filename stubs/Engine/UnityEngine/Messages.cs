// Part of the UnityEngine stand-in: finds and calls Unity messages by name via reflection (any visibility).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string, int), MethodInfo> _cache = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int argCount)
		{
			lock (_cache)
			{
				if (_cache.TryGetValue((type, name, argCount), out MethodInfo cached)) return cached;
				MethodInfo found = null;
				for (Type t = type; t != null && found == null; t = t.BaseType)
				{
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (m.Name == name && m.GetParameters().Length == argCount && !m.IsGenericMethodDefinition)
						{
							found = m;
							break;
						}
					}
				}
				_cache[(type, name, argCount)] = found;
				return found;
			}
		}

		/// <summary>Calls the message on the behaviour if it has one (with the argument when it takes one); exceptions are logged.</summary>
		internal static bool Invoke(MonoBehaviour target, string name, object arg)
		{
			MethodInfo m = Find(target.GetType(), name, 0);
			object[] args = null;
			if (arg != null)
			{
				MethodInfo withArg = Find(target.GetType(), name, 1);
				if (withArg != null)
				{
					m = withArg;
					args = new[] { arg };
				}
			}
			if (m == null) return false;
			try
			{
				object result = m.Invoke(target, args);
				if (result is IEnumerator routine && target.gameObject != null && target.gameObject.activeInHierarchy) target.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Debug.LogException(e.InnerException ?? e);
			}
			catch (ArgumentException e)
			{
				Debug.LogException(e);
			}
			return true;
		}
	}
}
