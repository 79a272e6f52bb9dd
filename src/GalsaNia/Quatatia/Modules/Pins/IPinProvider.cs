using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Modules.Pins
{
	/// <summary>
	/// An entity's pins (the action icons above it): which are visible, where they stand and what
	/// a tap on one does.
	/// </summary>
	public interface IPinProvider
	{
		GameEntity Entity { get; }

		IEnumerable<string> VisiblePins { get; }

		Cell GetPinCell();

		float GetOffsetX();

		float GetOffsetY();

		void PinClicked(string type);
	}
}
