using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Breeding
{
	/// <summary>
	/// Holds the player's breeding slots and the breedings running in them.
	/// </summary>
	public interface IBreedingManager
	{
		IEnumerable<VOBreedingSlot> Slots { get; }
	}
}
