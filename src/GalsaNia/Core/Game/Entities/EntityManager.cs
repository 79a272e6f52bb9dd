/*
 * Keeps the park's entities in one list, in the order they were added, and treats the same
 * instance as a duplicate. AddEntities and RemoveEntities change the list for the whole batch
 * first and only then publish, so listeners see the final membership. Every query returns a new
 * list, so callers may add or remove entities while iterating the result.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// The entities of the player's park. Adding and removing publish EntitiesAddedMessage and
	/// EntitiesRemovedMessage (one per render layer), which renderers and the simulator follow.
	/// </summary>
	public class EntityManager : IEntityManager, IDisposable
	{
		#region Fields

		/// <summary>
		/// Entities on this layer are ground (paths) and never block a cell.
		/// </summary>
		public const string GroundLayer = "Ground";

		protected readonly IMessageBus _messageBus;
		private readonly List<GameEntity> _entities = new List<GameEntity>();

		#endregion

		#region Constructors

		public EntityManager(IMessageBus messageBus)
		{
			_messageBus = messageBus;
		}

		#endregion

		#region Methods

		public void AddEntity(GameEntity entity)
		{
			AddEntities(new[] { entity });
		}

		public void AddEntities(IEnumerable<GameEntity> entities)
		{
			var added = new List<GameEntity>();
			foreach (var entity in entities)
			{
				if (entity == null || _entities.Contains(entity))
				{
					continue;
				}

				// Set before the publish below, so listeners already find IsInPark true.
				entity.EntityManager = this;
				_entities.Add(entity);
				added.Add(entity);
			}

			if (added.Count > 0)
			{
				// Groups keep the order in which their layer first appears: two Ground entities
				// and one without a renderer give two messages, for layers Ground and null.
				foreach (var group in added.GroupBy(LayerOf))
				{
					Publish(new EntitiesAddedMessage(this, group.ToList(), group.Key));
				}
			}
		}

		public void RemoveEntity(GameEntity entity)
		{
			RemoveEntities(new[] { entity });
		}

		public void RemoveEntities(IEnumerable<GameEntity> entities)
		{
			// Entities the manager does not hold are dropped, so removing the same entity again
			// publishes nothing; EntityManager stays set on removed entities.
			var removed = entities.Where(each => each != null && _entities.Contains(each)).ToList();
			foreach (var entity in removed)
			{
				_entities.Remove(entity);
			}

			if (removed.Count > 0)
			{
				foreach (var group in removed.GroupBy(LayerOf))
				{
					Publish(new EntitiesRemovedMessage(this, group.ToList(), group.Key));
				}
			}
		}

		public IEnumerable<GameEntity> GetEntities()
		{
			return _entities.ToList();
		}

		public bool Contains(GameEntity entity)
		{
			return _entities.Contains(entity);
		}

		public IEnumerable<GameEntity> GetEntitiesOfType(GameEntityType type)
		{
			return _entities.Where(each => each.GetModules<ITemplateNameProviderModule>()
				.Any(provider => provider.TemplateName == type.TypeString)).ToList();
		}

		public IEnumerable<GameEntity> GetNonGroundEntitiesAt(Cell cell)
		{
			// An entity without a renderer has a null layer and so counts as non-ground; an entity
			// without spatial data never matches.
			return _entities.Where(each => LayerOf(each) != GroundLayer
				&& each.Spatial != null
				&& each.Spatial.OccupiedCells != null
				&& each.Spatial.OccupiedCells.Contains(cell)).ToList();
		}

		/// <summary>
		/// Removes every entity.
		/// </summary>
		public void Dispose()
		{
			RemoveEntities(GetEntities());
		}

		/// <summary>
		/// Every message goes through this virtual hook, so a subclass can intercept it.
		/// </summary>
		protected virtual void Publish<T>(T message) where T : MessageBase
		{
			_messageBus.Publish(message);
		}

		private static string LayerOf(GameEntity entity)
		{
			return entity.Renderer == null ? null : entity.Renderer.Layer;
		}

		#endregion
	}
}
