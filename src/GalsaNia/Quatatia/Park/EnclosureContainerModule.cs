using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// The units (animals, enclosure objects) an enclosure holds. The enclosure's border row of
	/// cells is its fence; units stand on the inner cells only. It follows the park's entities on
	/// the bus: a unit added or moved onto its inner cells joins it, one moved off or removed
	/// leaves it (an animal through its EnclosureEntity).
	/// </summary>
	public class EnclosureContainerModule : IGameEntityModule
	{
		#region Private Members

		private readonly List<GameEntity> _containedUnits = new List<GameEntity>();
		private readonly IMessageBus _bus;

		#endregion


		public EnclosureContainerModule(GameEntity owner, IMessageBus bus)
		{
			Owner = owner;
			_bus = bus;
			_bus.Subscribe<EntitiesAddedMessage>(OnEntitiesAdded);
			_bus.Subscribe<EntityMovedMessage>(OnEntityMoved);
			_bus.Subscribe<EntitiesRemovedMessage>(OnEntitiesRemoved);
		}

		#region Properties

		public GameEntity Owner { get; set; }

		public IEnumerable<GameEntity> ContainedUnits
		{
			get { return _containedUnits; }
		}

		#endregion


		#region Public Members

		public void RegisterContainedEntity(GameEntity entity)
		{
			if (entity != null && !_containedUnits.Contains(entity))
			{
				_containedUnits.Add(entity);
			}
		}

		public void UnregisterContainedEntity(GameEntity entity)
		{
			_containedUnits.Remove(entity);
		}

		public IEnumerable<T> GetContainedModules<T>()
		{
			return _containedUnits.SelectMany(each => each.GetModules<T>()).ToList();
		}

		public bool HasBaby()
		{
			return GetContainedModules<AnimalDataProvider>().Any(each => each.IsBaby);
		}

		/// <summary>
		/// Any grown animal of the enclosure (its species decides which animals may join), or null.
		/// </summary>
		public AnimalDataProvider GetAnyGrownAnimal()
		{
			return GetContainedModules<AnimalDataProvider>().FirstOrDefault(each => !each.IsBaby);
		}

		/// <summary>
		/// How many more animals fit: the grown animals' roommate limit minus the animals held.
		/// </summary>
		public int RoomForMoreAnimals()
		{
			AnimalDataProvider grown = GetAnyGrownAnimal();
			if (grown == null)
			{
				return 0;
			}

			return System.Math.Max(0, grown.MaxRoommates - GetContainedModules<AnimalDataProvider>().Count());
		}

		/// <summary>
		/// The occupied cells whose four neighbours are occupied too: all but the fence.
		/// </summary>
		public ICollection<Cell> GetInnerCells()
		{
			if (Owner == null || Owner.Spatial == null)
			{
				return new List<Cell>();
			}

			ICollection<Cell> occupied = Owner.Spatial.OccupiedCells;
			return occupied.Where(each =>
				occupied.Contains(each.Translated(1, 0)) && occupied.Contains(each.Translated(-1, 0))
				&& occupied.Contains(each.Translated(0, 1)) && occupied.Contains(each.Translated(0, -1))).ToList();
		}

		/// <summary>
		/// An enclosure without inner cells (all fence) cannot hold anything.
		/// </summary>
		public bool IsValidEnclosure()
		{
			return GetInnerCells().Count > 0;
		}

		/// <summary>
		/// The cells of the entity that lie on the fence or outside, or on another held unit.
		/// </summary>
		public IEnumerable<Cell> GetInvalidCells(GameEntity entity, out IEnumerable<NotPlacableReason> reasons)
		{
			ICollection<Cell> inner = GetInnerCells();
			var taken = new HashSet<Cell>(_containedUnits.Where(each => each != entity && each.Spatial != null)
				.SelectMany(each => each.Spatial.OccupiedCells));
			List<Cell> onFence = entity.Spatial.OccupiedCells.Where(each => !inner.Contains(each)).ToList();
			List<Cell> occupied = entity.Spatial.OccupiedCells.Where(each => taken.Contains(each)).ToList();

			var reasonList = new List<NotPlacableReason>();
			if (onFence.Any())
			{
				reasonList.Add(NotPlacableReason.PlacedOnFence);
			}
			if (occupied.Any())
			{
				reasonList.Add(NotPlacableReason.PlaceOccupied);
			}
			reasons = reasonList;
			return onFence.Union(occupied).ToList();
		}

		#endregion


		#region Private Methods

		private void OnEntitiesAdded(EntitiesAddedMessage message)
		{
			Follow(message.Entities.Contains(Owner) ? Owner.EntityManager.GetEntities() : message.Entities);
		}

		private void OnEntityMoved(EntityMovedMessage message)
		{
			Follow(message.Entity == Owner ? Owner.EntityManager.GetEntities() : new[] { message.Entity });
		}

		private void OnEntitiesRemoved(EntitiesRemovedMessage message)
		{
			if (message.Entities.Contains(Owner))
			{
				_bus.Unsubscribe<EntitiesAddedMessage>(OnEntitiesAdded);
				_bus.Unsubscribe<EntityMovedMessage>(OnEntityMoved);
				_bus.Unsubscribe<EntitiesRemovedMessage>(OnEntitiesRemoved);
			}
			foreach (var entity in message.Entities.Where(each => each != Owner && _containedUnits.Contains(each)).ToList())
			{
				Leave(entity);
			}
		}

		/// <summary>
		/// Each animal or enclosure object of the enclosure's park joins when it stands on the
		/// inner cells and leaves when it no longer does.
		/// </summary>
		private void Follow(IEnumerable<GameEntity> entities)
		{
			if (!Owner.IsInPark)
			{
				return;
			}

			ICollection<Cell> inner = GetInnerCells();
			foreach (var entity in entities.Where(each => each != Owner && each.EntityManager == Owner.EntityManager
				&& (each.HasModule<AnimalDataProvider>() || each.HasModule<EnclosureObjectDataProvider>())).ToList())
			{
				if (entity.Spatial.OccupiedCells.Any(inner.Contains))
				{
					var animal = entity.GetModule<AnimalDataProvider>();
					if (animal != null)
					{
						animal.EnclosureEntity = Owner;
					}
					else
					{
						RegisterContainedEntity(entity);
					}
				}
				else if (_containedUnits.Contains(entity))
				{
					Leave(entity);
				}
			}
		}

		private void Leave(GameEntity entity)
		{
			var animal = entity.GetModule<AnimalDataProvider>();
			if (animal != null && animal.EnclosureEntity == Owner)
			{
				animal.EnclosureEntity = null;
			}
			UnregisterContainedEntity(entity);
		}

		#endregion
	}
}
