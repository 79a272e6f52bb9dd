/// <summary>
/// Takes a screenshot once it is encoded (base64) and is told when the screenshot overlay's
/// effects have finished.
/// </summary>
public interface IScreenshotReciver
{
	void ReciveScreenshot( string base64 );

	void ScreenshotVisualEffectsDone();
}
