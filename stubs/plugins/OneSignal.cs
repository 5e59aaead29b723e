// Stand-in for OneSignal push notifications (a service that can't be had here): a notification a
// test gives (`receive` with its JSON) reaches the game's handler through the Android platform.
using System.Collections.Generic;
using System.Text.Json;

public static class OneSignal
{
	public enum LOG_LEVEL { NONE, FATAL, ERROR, WARN, INFO, DEBUG, VERBOSE }
	public delegate void NotificationReceived(string message, Dictionary<string, object> additionalData, bool isActive);

	public static string app_id, google_project_number;
	static OneSignalPlatform platform;
	static NotificationReceived handler;

	public static void Init(string appId, string googleProjectNumber, NotificationReceived inNotificationDelegate)
	{
		app_id = appId; google_project_number = googleProjectNumber; handler = inNotificationDelegate;
		platform = new OneSignalAndroid();
		platform.RegisterForPushNotifications();
	}
	/// <summary>A notification arriving: {"message": ..., "additionalData": {...}, "isActive": ...}.</summary>
	public static void receive(string json) { if (platform != null) platform.FireNotificationReceivedEvent(json, handler); }
}

public class OneSignalAndroid : OneSignalPlatform
{
	public OneSignal.LOG_LEVEL log_level, visual_level;
	public bool registered, paused;
	public Dictionary<string, string> tags = new Dictionary<string, string>();

	public void SetLogLevel(OneSignal.LOG_LEVEL logLevel, OneSignal.LOG_LEVEL visualLevel) { log_level = logLevel; visual_level = visualLevel; }
	public void RegisterForPushNotifications() { registered = true; }
	/// <summary>
	/// Tags stay in this dictionary and are sent nowhere, unlike the service, which sends them to
	/// its server.
	/// </summary>
	public void SendTag(string tagName, string tagValue) { tags[tagName] = tagValue; }
	public void SendTags(IDictionary<string, string> t) { foreach (var kv in t) tags[kv.Key] = kv.Value; }
	/// <summary>
	/// GetTags and IdsAvailable have empty bodies, so no tags or ids are ever reported back, as the
	/// service would report them.
	/// </summary>
	public void GetTags() { }
	public void DeleteTag(string key) { tags.Remove(key); }
	public void DeleteTags(IList<string> keys) { foreach (string k in keys) tags.Remove(k); }
	public void OnApplicationPause(bool p) { paused = p; }
	public void IdsAvailable() { }

	public void FireNotificationReceivedEvent(string jsonString, OneSignal.NotificationReceived notificationReceived)
	{
		JsonElement root = JsonDocument.Parse(jsonString).RootElement;
		JsonElement e;
		string message = root.TryGetProperty("message", out e) ? e.GetString() : "";
		bool active = root.TryGetProperty("isActive", out e) && e.GetBoolean();
		Dictionary<string, object> data = root.TryGetProperty("additionalData", out e) ? (Dictionary<string, object>)value(e) : new Dictionary<string, object>();
		if (notificationReceived != null) notificationReceived(message, data, active);
	}

	static object value(JsonElement e)
	{
		switch (e.ValueKind)
		{
		case JsonValueKind.Object:
			Dictionary<string, object> d = new Dictionary<string, object>();
			foreach (JsonProperty p in e.EnumerateObject()) d[p.Name] = value(p.Value);
			return d;
		case JsonValueKind.Array:
			List<object> l = new List<object>();
			foreach (JsonElement i in e.EnumerateArray()) l.Add(value(i));
			return l;
		case JsonValueKind.String: return e.GetString();
		case JsonValueKind.Number: long n; return e.TryGetInt64(out n) ? n : (object)e.GetDouble();
		case JsonValueKind.True: return true;
		case JsonValueKind.False: return false;
		default: return null;
		}
	}
}
