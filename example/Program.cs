// The start: the engine's part of the game's first scene, and no more. It creates the loading
// screen's object as `loading` looks it up, calls Start, then steps frames until the script asks
// for the level "runner".
using System;
using UnityEngine;

static class Program
{
	static void Main()
	{
		GameObject screen = new GameObject("loading");
		screen.AddComponent<input>();
		loading script = screen.AddComponent<loading>();
		Transform canvas = new GameObject("canvas").transform;
		canvas.SetParent(screen.transform);
		Transform bar = new GameObject("loading_bar", typeof(RectTransform)).transform;
		bar.SetParent(canvas);
		RectTransform full = (RectTransform)new GameObject("full", typeof(RectTransform)).transform;
		full.SetParent(bar);

		Host.start();
		game_data data = game_data.Instance();
		string last = null;
		for (int frame = 0; frame < 10000 && Application.level_requested == null; frame++)
		{
			Host.frame(0.1f);
			string now = string.Format("t={0,4:F1}s  fade={1:F2}  bar={2:F2}  x={3:F1}", Time.time, data.fade_white, full.localScale.x, full.anchoredPosition.x);
			if (now.Substring(9) != (last ?? "").PadRight(9).Substring(9)) Console.WriteLine(now);
			last = now;
		}
		Console.WriteLine("level asked for: " + Application.level_requested);
	}
}
