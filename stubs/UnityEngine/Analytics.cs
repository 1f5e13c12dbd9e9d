// Stand-in for the Unity engine: Unity Analytics (UnityEngine.Analytics), logs each event and sends nothing.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
	public enum AnalyticsResult { Ok = 0 }

	public static class Analytics
	{
		public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
		{
			string data = eventData == null ? string.Empty : string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value));
			Debug.Log("Analytics event " + customEventName + " {" + data + "} (not sent: stand-in)");
			return AnalyticsResult.Ok;
		}
	}
}
