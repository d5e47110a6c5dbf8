// Stand-in for the analytics service's GoogleAnalyticsV4, not the real thing: events go to the log.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public static GoogleAnalyticsV4 instance;

	void Awake()
	{
		instance = this;
	}

	public void LogEvent(string eventCategory, string eventAction, string eventLabel, long value)
	{
		Debug.Log("Analytics stand-in: " + eventCategory + " / " + eventAction + " / " + eventLabel + " / " + value);
	}
}
