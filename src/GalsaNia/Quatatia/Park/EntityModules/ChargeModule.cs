using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Park.EntityModules
{
	/// <summary>
	/// Marks an entity as rechargeable and holds the module that carries its charges; the
	/// recharge popup lists these modules.
	/// </summary>
	public class ChargeModule : IGameEntityModule
	{
		#region Constructor

		public ChargeModule(GameEntity owner, IChargeable chargeable)
		{
			Owner = owner;
			Chargeable = chargeable;
		}

		#endregion

		#region Public Members

		public GameEntity Owner { get; set; }

		public IChargeable Chargeable { get; private set; }

		#endregion
	}
}
