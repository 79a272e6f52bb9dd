// Stand-in for the Flurry analytics Unity plugin's FlurryAgent: records nothing.
public class FlurryAgent
{
	public static FlurryAgent Instance { get; } = new FlurryAgent();

	public void onStartSession(string apiKey) { }
	public void setLogEnabled(bool enabled) { }
	public void logEvent(string eventName) { }
	public void onEndSession() { }
}
