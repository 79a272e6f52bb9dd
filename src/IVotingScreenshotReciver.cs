using UnityEngine;

/// <summary>
/// Receives a contest screenshot that the voting manager has downloaded.
/// </summary>
public interface IVotingScreenshotReciver
{
	void ReciveScreenshot( Texture2D screenshot );
}
