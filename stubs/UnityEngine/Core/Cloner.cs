// Part of the Unity engine stand-in: Instantiate's deep clone and the serializer's rules (which
// fields are copied, and the defaults a new component gets).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Assembly engine = typeof(Object).Assembly;
		static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

		static bool IsEngine(Type t) { return t.Assembly == engine; }

		// The fields the clone copies: for the game's types those Unity serializes, for the
		// engine's own types all of their state.
		static FieldInfo[] Fields(Type type)
		{
			if (fieldCache.TryGetValue(type, out FieldInfo[] cached)) return cached;
			var list = new List<FieldInfo>();
			for (Type t = type; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(Component)
			     && t != typeof(Behaviour) && t != typeof(MonoBehaviour) && t != typeof(Transform); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Flags))
				{
					if (f.IsLiteral || f.IsStatic) continue;
					if (IsEngine(t) ? !IsEngineCopyable(f) : !IsSerialized(f)) continue;
					list.Add(f);
				}
			return fieldCache[type] = list.ToArray();
		}

		/// <summary>
		/// Delegates declared in UnityEngine.Events are copied, so listeners added in code carry
		/// over to the clone; Unity's Instantiate copies only persistent listeners.
		/// </summary>
		static bool IsEngineCopyable(FieldInfo f) { return !typeof(Delegate).IsAssignableFrom(f.FieldType) || f.DeclaringType.Namespace == "UnityEngine.Events"; }

		static bool IsSerialized(FieldInfo f)
		{
			if (f.IsInitOnly || f.IsNotSerialized) return false;
			if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
			return IsSerializableType(f.FieldType, true);
		}

		static bool IsSerializableType(Type t, bool allowCollection)
		{
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (typeof(Delegate).IsAssignableFrom(t) || t.IsInterface || t.IsAbstract || t == typeof(object)) return false;
			if (t.IsArray) return allowCollection && t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType(), false);
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return allowCollection && IsSerializableType(t.GetGenericArguments()[0], false);
			if (IsEngine(t)) return true;
			return t.IsSerializable && !t.IsGenericType && t.Assembly != typeof(object).Assembly;
		}

		internal static void ApplySerializerDefaults(Component c)
		{
			if (IsEngine(c.GetType())) return;
			foreach (FieldInfo f in Fields(c.GetType()))
			{
				if (f.GetValue(c) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, "");
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (!typeof(Object).IsAssignableFrom(t) && t.IsClass) f.SetValue(c, Create(t));
			}
		}

		internal static Object Clone(Object original, Transform parent, bool worldSpace, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject ?? (original as Component)?.gameObject;
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			if (source == null)
			{
				Object copy = (Object)Create(original.GetType());
				CopyFields(original, copy, map);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			EngineLoop.deferDepth++;
			GameObject clone;
			try
			{
				clone = CloneTree(source, map);
				clone.name = source.name + "(Clone)";
				foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
					if (pair.Key is Component oc) CopyFields(oc, pair.Value, map);
				Transform t = clone.transform, st = source.transform;
				if (parent != null)
				{
					t.parentTransform = parent;
					parent.children.Add(t);
				}
				if (position.HasValue) { t.position = position.Value; t.rotation = rotation.Value; }
				else if (parent != null && worldSpace) { t.position = st.position; t.rotation = st.rotation; }
				else if (parent == null && st.parent != null) { t.position = st.position; t.rotation = st.rotation; t.localScale = st.lossyScale; }
				foreach (object o in map.Values) if (o is Component c) EngineLoop.ComponentAdded(c);
			}
			finally { EngineLoop.deferDepth--; }
			EngineLoop.FlushPending();
			return (Object)map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
		{
			var go = new GameObject(source.name, source.transform.GetType());
			go.isAsset = false;
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActiveSilently(source.activeSelf);
			go.transform.CopyPoseFrom(source.transform);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components)
			{
				if (c.destroyed || c is Transform) continue;
				var copy = (Component)Create(c.GetType());
				copy.gameObject = go;
				go.components.Add(copy);
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children)
			{
				if (child.destroyed) continue;
				GameObject cc = CloneTree(child.gameObject, map);
				cc.transform.parentTransform = go.transform;
				go.transform.children.Add(cc.transform);
			}
			return go;
		}

		static object Create(Type t)
		{
			ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
		}

		static void CopyFields(object from, object to, Dictionary<object, object> map)
		{
			if (from is Behaviour b) ((Behaviour)to).SetEnabledSilently(b.enabled);
			foreach (FieldInfo f in Fields(from.GetType()))
				f.SetValue(to, Convert(f.GetValue(from), map, IsEngine(f.DeclaringType), 0));
			if (to is Component c) c.OnAttached();
		}

		static object Convert(object v, Dictionary<object, object> map, bool engineContext, int depth)
		{
			if (v == null) return null;
			Type t = v.GetType();
			if (v is Object o) return map.TryGetValue(o, out object mapped) ? mapped : o;
			// Past depth 8 a value is shared with the original instead of copied; Unity's
			// serializer instead stops at a depth limit of 10.
			if (t.IsPrimitive || t.IsEnum || v is string || depth > 8) return v;
			if (v is Delegate d) return RemapDelegate(d, map);
			if (v is Array a)
			{
				Array copy = Array.CreateInstance(t.GetElementType(), a.Length);
				for (int i = 0; i < a.Length; i++) copy.SetValue(Convert(a.GetValue(i), map, engineContext, depth + 1), i);
				return copy;
			}
			if (v is IList list && t.IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(Convert(item, map, engineContext, depth + 1));
				return copy;
			}
			if (v is IDictionary dict && t.IsGenericType)
			{
				var copy = (IDictionary)Activator.CreateInstance(t);
				foreach (DictionaryEntry e in dict) copy[e.Key] = Convert(e.Value, map, engineContext, depth + 1);
				return copy;
			}
			if (t.IsValueType && (IsEngine(t) || t.Assembly == typeof(object).Assembly)) return v;
			if (!IsEngine(t) && !t.IsSerializable) return engineContext ? v : null;
			object clone = Create(t);
			foreach (FieldInfo f in Fields(t))
				f.SetValue(clone, Convert(f.GetValue(v), map, IsEngine(t), depth + 1));
			return clone;
		}

		static Delegate RemapDelegate(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (Delegate part in d.GetInvocationList())
			{
				object target = Remap(part.Target, map);
				result = Delegate.Combine(result, target == part.Target ? part : Delegate.CreateDelegate(part.GetType(), target, part.Method));
			}
			return result;
		}

		// A listener added in code as a lambda: its closure is copied with the captured objects (and
		// delegates) of the clone, as a persistent listener's target and argument point into the clone.
		static object Remap(object target, Dictionary<object, object> map)
		{
			if (target == null) return null;
			if (map.TryGetValue(target, out object mapped)) return mapped;
			Type t = target.GetType();
			if (t.IsValueType || !t.IsDefined(typeof(CompilerGeneratedAttribute), false)) return target;
			object copy = map[target] = RuntimeHelpers.GetUninitializedObject(t);
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
			{
				object v = f.GetValue(target);
				f.SetValue(copy, v is Delegate d ? RemapDelegate(d, map) : Remap(v, map));
			}
			return copy;
		}
	}
}
