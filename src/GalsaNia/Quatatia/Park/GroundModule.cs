using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// The ground of an enclosure: the material its floor is drawn with and the material of the
	/// transition to the surrounding ground (set by the ground component of its definition).
	/// </summary>
	public class GroundModule : IGameEntityModule
	{
		#region Public Members

		public GameEntity Owner { get; set; }

		public string MaterialName { get; set; }

		public string TransitionMaterialName { get; set; }

		#endregion
	}
}
