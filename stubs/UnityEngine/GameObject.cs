// Stand-in for the Unity engine: GameObject, a node of the object tree holding components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool asset;
		bool self = true;
		readonly Transform tr;

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		internal GameObject(string name, bool asset)
		{
			this.name = name;
			this.asset = asset;
			tr = new Transform { go = this };
			comps.Add(tr);
			EngineLoop.Objects.Add(this);
		}

		public Transform transform { get { return tr; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public GameObject gameObject { get { return this; } }
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool activeSelf { get { return self; } }
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }
		internal bool ActiveChain { get { return self && (tr.p == null || tr.p.go.ActiveChain); } }
		internal bool IsAsset { get { return tr.root.go.asset; } }
		public bool activeInHierarchy { get { return !destroyed && ActiveChain && !IsAsset; } }
		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			EngineLoop.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			var c = AddRaw(type);
			if (c is MonoBehaviour mb) EngineLoop.Refresh(mb);
			return c;
		}
		internal Component AddRaw(Type type)
		{
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour mb) EngineLoop.Behaviours.Add(mb);
			return c;
		}

		static T Cast<T>(Component c) { return c == null ? default : (T)(object)c; }
		IEnumerable<Component> Live { get { return comps.Where(c => !c.destroyed); } }
		public T GetComponent<T>() { return Cast<T>(GetComponent(typeof(T))); }
		public Component GetComponent(Type type) { return Live.FirstOrDefault(type.IsInstanceOfType); }
		public T[] GetComponents<T>() { return Live.OfType<T>().ToArray(); }

		IEnumerable<Component> Down(Type type, bool inactive) { return tr.Subtree(inactive).SelectMany(t => t.go.Live).Where(type.IsInstanceOfType); }
		IEnumerable<Component> Up(Type type, bool inactive)
		{
			for (var t = tr; t != null; t = t.p)
				if (inactive || t.go.ActiveChain) foreach (var c in t.go.Live) if (type.IsInstanceOfType(c)) yield return c;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { return Cast<T>(Down(typeof(T), includeInactive).FirstOrDefault()); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Down(typeof(T), includeInactive).Cast<T>().ToArray(); }
		public T GetComponentInParent<T>() { return Cast<T>(Up(typeof(T), false).FirstOrDefault()); }
		public T[] GetComponentsInParent<T>(bool includeInactive = false) { return Up(typeof(T), includeInactive).Cast<T>().ToArray(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			if (!Messages.Send(this, methodName, value) && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name);
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool any = false;
			for (var t = tr; t != null; t = t.p) any |= Messages.Send(t.go, methodName, value);
			if (!any && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessageUpwards " + methodName + " has no receiver on " + name);
		}

		public static GameObject CreatePrimitive(PrimitiveType type)
		{
			var g = new GameObject(type.ToString());
			g.AddComponent<MeshFilter>();
			g.AddComponent<MeshRenderer>();
			// A Plane gets a BoxCollider here, while Unity gives it a MeshCollider.
			g.AddComponent(type == PrimitiveType.Sphere ? typeof(SphereCollider) : typeof(BoxCollider));
			return g;
		}
	}

	public enum PrimitiveType { Sphere, Plane = 4 }
}
