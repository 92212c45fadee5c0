// Stand-in for Google Analytics (GoogleAnalyticsV4, EventHitBuilder): accepts calls, sends nothing.
using UnityEngine;

public class EventHitBuilder
{
	public EventHitBuilder SetEventCategory(string eventCategory) { return this; }
	public EventHitBuilder SetEventAction(string eventAction) { return this; }
	public EventHitBuilder SetEventLabel(string eventLabel) { return this; }
}

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void LogScreen(string title) { }
	public void LogEvent(EventHitBuilder builder) { }
}
