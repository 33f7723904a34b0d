// Part of the Unity engine stand-in: Unity's messages (Awake, Update, OnTriggerEnter2D, ...)
// found by reflection, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo> cache = new Dictionary<(Type, string), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static MethodInfo Find(Type type, string name)
		{
			if (cache.TryGetValue((type, name), out MethodInfo found)) return found;
			MethodInfo best = null;
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length <= 1
					    && (best == null || m.GetParameters().Length < best.GetParameters().Length)) best = m;
				if (best != null) break;
			}
			cache[(type, name)] = best;
			return best;
		}

		// Sends a message; a method returning IEnumerator (e.g. IEnumerator Start) runs as a coroutine.
		internal static void Send(Component c, string name, object arg = null)
		{
			if (!(c is MonoBehaviour mb)) return;
			MethodInfo m = Find(c.GetType(), name);
			if (m == null) return;
			try
			{
				object r = m.Invoke(c, m.GetParameters().Length == 0 ? null : new[] { arg });
				if (r is IEnumerator e) Coroutines.Start(mb, e, name);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); }
		}
	}
}
