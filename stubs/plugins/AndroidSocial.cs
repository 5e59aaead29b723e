// Stand-in for the Android plug-in's share sheet and rate-us dialog (system UI that can't be had
// here): a share is kept as asked; a dialog waits for a test to answer it.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class AndroidSocialGate
{
	public static List<string[]> shared = new List<string[]>();
	public static void StartShareIntent(string caption, string message, string subject) { shared.Add(new string[] { caption, message, subject }); }
}

public class AndroidRateUsPopUp : MonoBehaviour
{
	public string title, message, url;
	public Action<AndroidDialogResult> OnComplete = delegate { };

	public static AndroidRateUsPopUp Create(string title, string message, string url)
	{
		AndroidRateUsPopUp p = new GameObject("AndroidRateUsPopUp").AddComponent<AndroidRateUsPopUp>();
		p.title = title; p.message = message; p.url = url;
		return p;
	}
	/// <summary>The player's answer (a test's call): RATED opens the store page; the dialog closes.</summary>
	public void answer(AndroidDialogResult result)
	{
		if (result == AndroidDialogResult.RATED) Application.OpenURL(url);
		OnComplete(result);
		Destroy(gameObject);
	}
}
