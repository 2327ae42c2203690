// Stand-in for the UniRate rating prompt plug-in (not rebuilt): it counts the events it is told of.
using UnityEngine;

public class UniRate
{
    public static UniRate Instance { get; } = new UniRate();

    public int EventCount { get; private set; }

    public void LogEvent(bool canPromptForRating)
    {
        EventCount++;
        Debug.Log("[unirate] event " + EventCount);
    }
}
