using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>A new scene for each test: no objects, a fresh game_data and empty prefs.</summary>
public abstract class Scene : IDisposable
{
	protected Scene()
	{
		Host.reset();
		UnityEngine.Random.InitState(7);
		Debug.enabled = false;
		PlayerPrefs.file = Path.Combine(Path.GetTempPath(), "game_tests_" + Environment.ProcessId, "prefs.txt");
		if (File.Exists(PlayerPrefs.file)) File.Delete(PlayerPrefs.file);
		PlayerPrefs.reload();
		// A new process: no callback hooked by an earlier game.
		foreach (FieldInfo f in typeof(game_data).GetFields(BindingFlags.Static | BindingFlags.Public))
			if (typeof(Delegate).IsAssignableFrom(f.FieldType)) f.SetValue(null, null);
		new_start();
	}

	/// <summary>As on a new start of the game: game_data is made again and reads back the prefs.</summary>
	protected static void new_start()
	{
		typeof(game_data).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
		PlayerPrefs.reload();
	}

	protected static GameObject make(string name, Transform parent = null, bool rect = false)
	{
		GameObject g = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		if (parent != null) g.transform.SetParent(parent, false);
		return g;
	}

	protected static void frames(int n, float dt = 0.1f) { for (int i = 0; i < n; i++) Host.frame(dt); }

	public void Dispose() { Host.reset(); }
}
