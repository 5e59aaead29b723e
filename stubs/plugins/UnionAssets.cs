// Stand-in for the Android plug-in's event classes (UnionAssets.FLE, outside code that can't be
// had here): a CEvent carries a result's name and data to the listeners added for that name.
using System.Collections.Generic;

namespace UnionAssets.FLE
{
	public class CEvent
	{
		public string name;
		public object data;
		public CEvent(string name, object data) { this.name = name; this.data = data; }
	}

	/// <summary>
	/// A plug-in singleton that reports its results to the listeners added by name, on the next
	/// frame, as the native side's answers arrive.
	/// </summary>
	public class EventDispatcher<T> : SA_Singleton<T> where T : UnityEngine.MonoBehaviour
	{
		Dictionary<string, DataEventHandlerFunction> listeners = new Dictionary<string, DataEventHandlerFunction>();
		public void addEventListener(string name, DataEventHandlerFunction f)
		{
			DataEventHandlerFunction g;
			listeners.TryGetValue(name, out g);
			listeners[name] = g + f;
		}
		List<CEvent> pending = new List<CEvent>();
		public void dispatchEvent(string name, object data) { pending.Add(new CEvent(name, data)); }
		void Update()
		{
			List<CEvent> now = pending;
			pending = new List<CEvent>();
			foreach (CEvent e in now)
			{
				DataEventHandlerFunction f;
				if (listeners.TryGetValue(e.name, out f)) f(e);
			}
		}
	}
}
