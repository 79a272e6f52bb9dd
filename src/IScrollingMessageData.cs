using UnityEngine;

/// <summary>
/// How a scrolling label moves: it fades from StartColor to EndColor over Time seconds while rising
/// ScrollDistance, placed at FixOffset from its state's cell.
/// </summary>
public interface IScrollingMessageData
{
	Color StartColor { get; }

	Color EndColor { get; }

	float Time { get; }

	float ScrollDistance { get; }

	IScrollingMessageStateProvider State { get; }

	object Sender { get; }

	Vector2 FixOffset { get; }
}
