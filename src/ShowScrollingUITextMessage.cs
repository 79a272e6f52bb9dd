using GalsaNia.Core.Messages;
using UnityEngine;

/// <summary>
/// Asks for a text that rises and fades at a position of the UI (not of the park), e.g. the shop's
/// "card bought".
/// </summary>
public class ShowScrollingUITextMessage : MessageBase
{
	public ShowScrollingUITextMessage(object sender, string text, Vector3 position) : base(sender)
	{
		Text = text;
		Position = position;
	}

	public string Text { get; private set; }

	/// <summary>
	/// In the UI camera's local space.
	/// </summary>
	public Vector3 Position { get; private set; }
}
