// Stand-in for Unity Analytics (an analytics service, not rebuilt): each event is printed.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Analytics
{
    public static class Analytics
    {
        public static void CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            Debug.Log("[unity analytics] " + customEventName + " " + string.Join(", ", eventData.Select(p => p.Key + "=" + p.Value)));
        }
    }
}
