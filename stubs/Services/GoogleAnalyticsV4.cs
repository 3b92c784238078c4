// Stands in for the Google Analytics plugin's GoogleAnalyticsV4: events and screens are logged.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
    public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
    {
        Debug.Log("GoogleAnalytics event: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
    }

    public void LogScreen(string title)
    {
        Debug.Log("GoogleAnalytics screen: " + title);
    }
}
