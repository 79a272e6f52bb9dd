using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Modules.Breeding
{
	/// <summary>
	/// The breeding running in an enclosure (null when none) and whether its pin has to move
	/// (after the enclosure was extended).
	/// </summary>
	public class EnclosureBreedingModule : IGameEntityModule
	{
		#region Public Members

		public GameEntity Owner { get; set; }

		public VOBreeding CurrentBreeding { get; set; }

		public bool UpdatePinPosition { get; set; }

		#endregion
	}
}
