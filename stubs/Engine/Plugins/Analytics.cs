// Stand-in for the analytics service behind AnalyticsHelper: keeps the tracked events in memory and logs them.
using System.Collections.Generic;
using System.Linq;

namespace Plugins
{
	public static class Analytics
	{
		public class Event
		{
			public string name;
			public Dictionary<string, object> values;
		}

		static readonly List<Event> events = new List<Event>();

		public static void Track(string eventName, IDictionary<string, object> values)
		{
			Event e = new Event { name = eventName, values = values != null ? new Dictionary<string, object>(values) : new Dictionary<string, object>() };
			lock (events) events.Add(e);
			UnityEngine.Debug.Log("Analytics: " + eventName + " {" + string.Join(", ", e.values.Select(kv => kv.Key + "=" + kv.Value)) + "}");
		}

		// A copy of the events tracked so far, oldest first.
		public static List<Event> Events { get { lock (events) return new List<Event>(events); } }

		public static void Clear() { lock (events) events.Clear(); }
	}
}
