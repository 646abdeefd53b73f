/*
 * Turns an event enum plus alternating key/value strings into a dictionary and sends it to Unity
 * Analytics as a custom event.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Analytics;

public class Analytics
{
    private static void RecordEvent(string evt, Dictionary<string, object> parameters)
    {
        UnityEngine.Analytics.Analytics.CustomEvent(evt, parameters);
    }

    public static void LogEvent(AnalyticsEvents evt, params string[] eventData)
    {
        if (eventData.Length % 2 != 0)
        {
            Debug.LogError("Analytics: tried to log event " + evt.ToString() + " with uneven event Data");
            return;
        }

        Dictionary<string, object> parameters = new Dictionary<string, object>();

        for (int i = 0; i < eventData.Length; i += 2)
        {
            // Even indexes are keys and odd ones are values, so ("level","3","mode","easy") gives
            // two entries; a repeated key makes Dictionary.Add throw.
            parameters.Add(eventData[i], eventData[i + 1]);
        }

        RecordEvent(evt.ToString(), parameters);
    }
}
