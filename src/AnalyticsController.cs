/*
 * Sends game events to both Unity Analytics, as a custom event with action, label and value
 * fields, and Google Analytics, through the GoogleAnalyticsV3 component on the same object. Awake
 * records the opening screen and sends it at once. LogExit records an exit event, then sends
 * pending hits before disposing the Google tracker.
 */
using UnityEngine;

public class AnalyticsController : MonoBehaviour
{
    public bool printLogs = false;
    private GoogleAnalyticsV3 googleAnalytics;

    public AnalyticsController()
    {
    }

    public void Awake()
    {
        googleAnalytics = GetComponent<GoogleAnalyticsV3>();
        googleAnalytics.LogScreen("New Game");
        googleAnalytics.DispatchHits();
    }

    public void LogEvent(string category, string action, string label, long value = 0)
    {
        if (printLogs)
        {
            print("Analytics Log Event: " + category + " | " + action + " | " + label + " | " + value);
        }

        UnityEngine.Analytics.Analytics.CustomEvent(category, new System.Collections.Generic.Dictionary<string, object>
        {
            { "action", action },
            { "label", label },
            { "value", value }
        });

        googleAnalytics.LogEvent(category, action, label, value);
    }

    public void LogExit()
    {
        LogEvent("Exit Dialog", "Exit", "Exit the Game");
        googleAnalytics.LogEvent("Exit Dialog", "Exit", "Exit the Game");
        Dispose();
    }

    private void Dispose()
    {
        googleAnalytics.DispatchHits();
        googleAnalytics.Dispose();
    }
}
