// Stands in for the Flurry plugin's event manager. No video plays here, so the event is never
// raised; the Flurry calls themselves go through AndroidJavaObject/Class, which print.
using System;

public static class FlurryManager
{
	public static event Action<string> videoDidFinishEvent;
}
