// Stand-in for the Google Analytics plug-in (an analytics service, not rebuilt): a component that
// prints each screen, event and dispatch.
using UnityEngine;

public class GoogleAnalyticsV3 : MonoBehaviour
{
    public void LogScreen(string title)
    {
        Debug.Log("[google analytics] screen " + title);
    }

    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value = 0)
    {
        Debug.Log("[google analytics] " + eventCategory + " | " + eventAction + " | " + eventLabel + " | " + value);
    }

    public void DispatchHits()
    {
        Debug.Log("[google analytics] dispatch");
    }

    public void Dispose()
    {
        Debug.Log("[google analytics] disposed");
    }
}
