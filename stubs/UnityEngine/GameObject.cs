// Stand-in for the Unity engine: GameObject.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, prefab;

		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			Transform t = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
			t.go = this;
			this.components.Add(t);
			Engine.objects.Add(this);
			foreach (Type c in components) if (!typeof(Transform).IsAssignableFrom(c)) Add(c);
		}

		public Transform transform { get { return (Transform)components[0]; } }
		/// <summary>
		/// Any string is accepted as a tag here, while Unity throws when the tag is not defined in
		/// its tag manager.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		public int layer { get; set; }
		public bool CompareTag(string tag) { return this.tag == tag; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy { get { return active && (transform.p == null || transform.p.gameObject.activeInHierarchy); } }

		public void SetActive(bool value)
		{
			if (active == value) return;
			active = value;
			Engine.Sync(this);
		}

		public T AddComponent<T>() where T : Component { return (T)Add(typeof(T)); }
		internal Component Add(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				if (!components.Exists(r.type.IsInstanceOfType)) Add(r.type);
			Component c = (Component)Activator.CreateInstance(t);
			c.go = this;
			components.Add(c);
			if (c is Behaviour b) Engine.Sync(b);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components) if (c is T t) return t;
			return default(T);
		}
		// Active objects only, self first, then the children depth first.
		public T[] GetComponentsInChildren<T>()
		{
			List<T> found = new List<T>();
			Collect(found);
			return found.ToArray();
		}
		void Collect<T>(List<T> found)
		{
			if (!activeInHierarchy) return;
			found.AddRange(components.OfType<T>());
			foreach (Transform c in transform.children) c.gameObject.Collect(found);
		}
		public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.p)
				if (t.gameObject.activeInHierarchy && t.gameObject.GetComponent<T>() is T c) return c;
			return default(T);
		}

		// Calls the method on every script of an active object, any visibility; nothing if none has it.
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			foreach (Component c in components.ToArray()) Engine.Call(c, methodName, value);
		}

		/// <summary>
		/// Only the whole name is compared, while Unity's Find also accepts a path of names joined
		/// by slashes.
		/// </summary>
		public static GameObject Find(string name) { return Engine.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.name == name); }
		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindWithTag(string tag) { return Engine.SceneObjects.FirstOrDefault(g => g.activeInHierarchy && g.CompareTag(tag)); }
	}
}
