// Stand-in for Unity's GameObject (engine not available here): components, activation and
// the messages that activation sends.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Components sit in one list with the Transform first, and activity is read through the parent
	/// chain. Activity changes and added components go to EngineLoop.
	/// </summary>
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal Transform transformComponent;
		internal bool isAsset;
		internal bool dontDestroyOnLoad;
		bool activeSelfFlag = true;

		/// <summary>
		/// Any string is accepted here, unlike Unity, which throws when the tag is not defined in
		/// the tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored here, while Unity logs an error for a layer outside 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, new Type[0]) { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			isAsset = EngineLoop.creatingAssets > 0;
			Type transformType = Array.Find(components, t => typeof(Transform).IsAssignableFrom(t)) ?? typeof(Transform);
			transformComponent = (Transform)Activator.CreateInstance(transformType, true);
			transformComponent.gameObject = this;
			this.components.Add(transformComponent);
			EngineLoop.Register(this);
			foreach (Type t in components)
				if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return transformComponent; } }
		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy
		{
			get
			{
				if (destroyed || !activeSelfFlag) return false;
				Transform p = transformComponent.parent;
				return p == null || p.gameObject.activeInHierarchy;
			}
		}
		[Obsolete] public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			bool wasActive = activeInHierarchy;
			if (!value && wasActive) EngineLoop.Deactivating(this);
			activeSelfFlag = value;
			if (value && activeInHierarchy) EngineLoop.Activated(this);
		}

		internal void SetActiveSilently(bool value) { activeSelfFlag = value; }
		public bool CompareTag(string t) { return tag == t; }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
			if (typeof(Transform).IsAssignableFrom(type))
				return transformComponent.GetType() == type ? transformComponent : Transform.Replace(this, type);
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			Cloner.ApplySerializerDefaults(c);
			components.Add(c);
			c.OnAttached();
			EngineLoop.ComponentAdded(c);
			return c;
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (!c.destroyed && type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponents<T>() { var l = new List<T>(); Collect(l, false, true); return l.ToArray(); }

		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var l = new List<T>();
			Collect(l, true, includeInactive, true);
			return l.Count > 0 ? l[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { var l = new List<T>(); Collect(l, true, includeInactive); return l.ToArray(); }

		void Collect<T>(List<T> into, bool children, bool includeInactive, bool firstOnly = false)
		{
			if (!includeInactive && !activeInHierarchy && children) return;
			foreach (Component c in components)
				if (!c.destroyed && c is T t) { into.Add(t); if (firstOnly) return; }
			if (!children) return;
			foreach (Transform child in transformComponent.children.ToArray())
			{
				child.gameObject.Collect(into, true, includeInactive, firstOnly);
				if (firstOnly && into.Count > 0) return;
			}
		}

		/// <summary>
		/// Only the whole name is matched here, whereas Unity treats a name containing '/' as a
		/// path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineLoop.LiveObjects())
				if (!go.isAsset && go.activeInHierarchy && go.name == name) return go;
			return null;
		}
	}
}
