using System;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park.EntityModules
{
	/// <summary>
	/// Marks a baby animal; it is grown up once its adult date has passed.
	/// </summary>
	public class BabyModule : IGameEntityModule
	{
		#region Constructor

		public BabyModule(VOAnimal data, GameEntity owner, IMessageBus messageBus, ExecutionBatchManager executionBatchManager)
		{
			Data = data;
			Owner = owner;
		}

		#endregion

		#region Public Members

		public GameEntity Owner { get; set; }

		public VOAnimal Data { get; private set; }

		#endregion

		#region Public Methods

		/// <summary>
		/// True once the adult date has passed; an animal without one counts as grown up.
		/// </summary>
		public bool IsGrownUp()
		{
			return !Data.AdultDate.HasValue || Data.AdultDate.Value <= DateTime.Now;
		}

		#endregion
	}
}
