using System;
using GalsaNia.Core.Game;

/// <summary>
/// The changing state of a scrolling label: its text, icon and font size, the grid cell it rises
/// from, and Kill, which ends the label early.
/// </summary>
public interface IScrollingMessageStateProvider
{
	event EventHandler Kill;

	string Text { get; }

	Cell Cell { get; }

	/// <summary>
	/// Sprite name, or empty for none.
	/// </summary>
	string Icon { get; }

	/// <summary>
	/// Null keeps the label's own size.
	/// </summary>
	int? FontSize { get; }
}
