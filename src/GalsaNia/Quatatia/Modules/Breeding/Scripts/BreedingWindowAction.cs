using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Breeding.Scripts
{
	/// <summary>
	/// Opens the breeding window for an enclosure.
	/// </summary>
	public class BreedingWindowAction : BaseWindowAction
	{
		/// <summary>
		/// The enclosure whose animals breed; null when the animal stands in none.
		/// </summary>
		public GameEntity Enclosure { get; set; }
	}
}
