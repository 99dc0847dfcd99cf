// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour.
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		[NonSerialized] internal GameObject go;
		[NonSerialized] internal bool doomed;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public override string name { get { return go.name; } set { go.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string tag) { return go.CompareTag(tag); }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		bool enabledField = true;
		// awoken: Awake ran; live: OnEnable ran and OnDisable not since; started: Start ran.
		[NonSerialized] internal bool awoken, live, started;

		public bool enabled
		{
			get { return enabledField; }
			set { if (enabledField != value) { enabledField = value; Engine.Sync(this); } }
		}
		public bool isActiveAndEnabled { get { return enabledField && go.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this); }
		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time, 0f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.Invoke(this, methodName, time, repeatRate); }
		public static void print(object message) { Debug.Log(message); }
	}
}
