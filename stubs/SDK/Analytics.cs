// Stand-in for Unity Analytics (UnityEngine.Analytics): plain, not the real service; events are only recorded.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Engine.Record("analytics " + customEventName + (eventData == null ? "" : string.Concat(eventData.Select(p => " " + p.Key + "=" + p.Value))));
            return AnalyticsResult.Ok;
        }
    }
}
