// Stand-in for Unity Analytics: custom events are written to the log, nothing is sent.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        static Analytics() { EngineHost.Resetting += () => limitUserTracking = false; }

        public static bool limitUserTracking { get; set; }

        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : string.Join(", ", eventData.Select(pair => pair.Key + "=" + pair.Value));
            Debug.Log("Analytics event " + customEventName + " {" + data + "}");
        }
    }
}
