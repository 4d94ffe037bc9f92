// Stand-in for the engine's analytics service: it prints each event.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData = null)
        {
            var data = eventData == null ? string.Empty : " " + string.Join(", ", eventData.Select(a => a.Key + "=" + a.Value));
            Console.WriteLine("Analytics event: " + customEventName + data);
            // Always Ok here; the engine's service can return error results.
            return AnalyticsResult.Ok;
        }
    }
}
