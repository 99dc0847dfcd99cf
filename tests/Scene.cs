using System;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

// The engine stand-in is static: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The host's part for a test: a fresh engine, objects built as a scene would hold them, frames
/// stepped. A script's exception, which the engine only logs, fails the test.
/// </summary>
public abstract class Scene : IDisposable
{
	protected readonly List<string> Errors = new List<string>();
	readonly List<string> exceptions = new List<string>();

	protected Scene()
	{
		Engine.Reset();
		UnityEngine.Random.InitState(7);
		Application.logMessageReceived += (message, stack, type) => {
			if (type == LogType.Exception) exceptions.Add(message + "\n" + stack);
			else if (type == LogType.Error) Errors.Add(message);
		};
	}

	public void Dispose()
	{
		Assert.Empty(exceptions);
	}

	/// <summary>A new object, under parent when one is given.</summary>
	protected static GameObject Go(string name, GameObject parent = null, int layer = 0)
	{
		GameObject go = new GameObject(name) { layer = layer };
		if (parent != null) go.transform.SetParent(parent.transform, false);
		return go;
	}

	/// <summary>A new object holding a new T, under parent when one is given.</summary>
	protected static T Make<T>(string name = null, Component parent = null) where T : Component
	{
		return Go(name ?? typeof(T).Name, parent != null ? parent.gameObject : null).AddComponent<T>();
	}

	protected static Vector3 V(float x, float y, float z) { return new Vector3(x, y, z); }

	/// <summary>A clip that plays for the given seconds.</summary>
	protected static AudioClip Clip(float seconds = 1) { return AudioClip.Create("c", (int)(seconds * 44100), 1, 44100, false); }

	/// <summary>Presses a key for a frame, then releases it for a frame.</summary>
	protected static void Key(string k) { Engine.SetKey(k, true); Run(); Engine.SetKey(k, false); Run(); }

	/// <summary>Steps the player loop for the given seconds at 60 frames a second.</summary>
	protected static void Run(float seconds = 1f / 60f)
	{
		for (int i = 0; i < Mathf.CeilToInt(seconds * 60f - 0.001f); i++) Engine.Step(1f / 60f);
	}
}
