using UnityEngine;

/// <summary>
/// Takes a contest screenshot once the voting manager has loaded it (or found it in its cache).
/// </summary>
public interface IVotingScreenshotReciver
{
	void ReciveScreenshot( Texture2D screenshot );
}
