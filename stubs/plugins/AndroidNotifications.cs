// Stand-in for the Android native plug-in's singleton and local notifications (a notification
// service that can't be had here): it keeps what is scheduled and cancelled, and shows nothing.
using System;
using System.Collections.Generic;
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	static T _instance;
	public static T instance
	{
		get
		{
			if (_instance == null) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
			return _instance;
		}
	}
}

public class AndroidNotificationManager : SA_Singleton<AndroidNotificationManager>
{
	public class scheduled
	{
		public int id;
		public string title, message;
		public int seconds;
		public DateTime fire_time;
	}

	public Action<int> OnNotificationIdLoaded = delegate { };
	public List<scheduled> notifications = new List<scheduled>();
	// The id of the notification that launched the app, or -1; set by a test.
	public int launch_notification_id = -1;
	int next_id = 1;

	public int ScheduleLocalNotification(string title, string message, int seconds)
	{
		scheduled n = new scheduled { id = next_id++, title = title, message = message, seconds = seconds, fire_time = DateTime.Now.AddSeconds(seconds) };
		notifications.Add(n);
		return n.id;
	}
	public void CancelLocalNotification(int id) { notifications.RemoveAll(n => n.id == id); }
	public void CancelAllLocalNotifications() { notifications.Clear(); }
	public void LocadAppLaunchNotificationId() { OnNotificationIdLoaded(launch_notification_id); }
}
