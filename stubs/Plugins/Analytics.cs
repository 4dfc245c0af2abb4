// Stand-ins for the analytics and vibration plug-ins (not the plug-ins): one printed line a call.
using UnityEngine;

public class GoogleAnalyticsV3
{
    public static readonly GoogleAnalyticsV3 instance = new GoogleAnalyticsV3();

    public void LogScreen(string title) { Debug.Log("Analytics: screen " + title); }

    public void LogEvent(string category, string action, string label, long value)
    {
        Debug.Log("Analytics: event " + category + " / " + action + " / " + label + " / " + value);
    }
}

public static class Vibration
{
    public static void Vibrate(long milliseconds) { Debug.Log("Vibration: " + milliseconds + " ms"); }
}
