using System.Collections.Generic;
using GalsaNia.Core.Messages;
using UnityEngine;

namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// Asks the renderers which entities lie under a ray (a tap on the park). Each renderer adds
	/// the entities it hits; one that consumes the tap (a pin or bubble) sets Handled, which makes
	/// later renderers skip the test.
	/// </summary>
	public class HitTestMessage : MessageBase
	{
		#region Fields

		private readonly List<GameEntity> _entities = new List<GameEntity>();

		#endregion

		#region Constructors

		public HitTestMessage(object sender, Ray ray) : base(sender)
		{
			Ray = ray;
		}

		#endregion

		#region Properties

		public Ray Ray { get; private set; }

		public bool Handled { get; set; }

		/// <summary>
		/// The entities hit, in the order they were found, each once.
		/// </summary>
		public IList<GameEntity> Entities
		{
			get { return _entities; }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds the entity unless it is null or already listed.
		/// </summary>
		public void ConditionallyAddEntity(GameEntity entity)
		{
			if (entity != null && !_entities.Contains(entity))
			{
				_entities.Add(entity);
			}
		}

		#endregion
	}
}
