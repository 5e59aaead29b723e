// Stand-in for MiniJSON, the small JSON decoder the game ships as outside code: the decoding is
// handed on to System.Text.Json and given back as the ArrayList, Hashtable, string, double, bool
// or null that its callers cast to.
using System.Collections;
using System.Text.Json;

public class MiniJSON
{
	/// <summary>The decoded value of json, or null when json is not valid JSON.</summary>
	public static object jsonDecode(string json)
	{
		try { using (JsonDocument d = JsonDocument.Parse(json)) return value(d.RootElement); }
		catch (JsonException) { return null; }
	}

	static object value(JsonElement e)
	{
		switch (e.ValueKind)
		{
			case JsonValueKind.Array:
				ArrayList a = new ArrayList();
				foreach (JsonElement i in e.EnumerateArray()) a.Add(value(i));
				return a;
			case JsonValueKind.Object:
				Hashtable h = new Hashtable();
				foreach (JsonProperty p in e.EnumerateObject()) h[p.Name] = value(p.Value);
				return h;
			case JsonValueKind.String: return e.GetString();
			case JsonValueKind.Number: return e.GetDouble();
			case JsonValueKind.True: return true;
			case JsonValueKind.False: return false;
			default: return null;
		}
	}
}
