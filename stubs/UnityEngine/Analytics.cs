// Part of the stand-in for the Unity engine (not Unity itself): Unity Analytics, written from the calls
// the game scripts make. The analytics service is not rebuilt; events are printed to stdout.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok
    }

    public static class Analytics
    {
        public static AnalyticsResult SetUserId(string userId)
        {
            Console.WriteLine("Analytics: SetUserId " + userId);
            return AnalyticsResult.Ok;
        }

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            string data = eventData == null ? "" : string.Join(", ",
                eventData.Select(kv => kv.Key + "=" + Convert.ToString(kv.Value, CultureInfo.InvariantCulture)));
            Console.WriteLine("Analytics: " + customEventName + " " + data);
            return AnalyticsResult.Ok;
        }
    }
}
