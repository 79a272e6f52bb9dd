using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Paths
{
	/// <summary>
	/// The walkable cells of one park: the cells of its ground (path) entities. Agents ask it for
	/// neighbours, random and nearest path cells and paths; visits are counted per agent so
	/// strolling agents prefer cells they saw least.
	/// </summary>
	public class PathNetwork : IDisposable
	{
		#region Fields

		private static readonly Random _random = new Random();
		private readonly IMessageBus _messageBus;
		private readonly IEntityManager _entityManager;
		private readonly HashSet<Cell> _cells = new HashSet<Cell>();
		private readonly Dictionary<GameEntity, Dictionary<Cell, int>> _visits = new Dictionary<GameEntity, Dictionary<Cell, int>>();

		#endregion

		#region Constructors

		public PathNetwork(IMessageBus messageBus, IEntityManager entityManager)
		{
			_messageBus = messageBus;
			_entityManager = entityManager;
			_messageBus.Subscribe<EntitiesAddedMessage>(OnEntitiesAdded);
			_messageBus.Subscribe<EntitiesRemovedMessage>(OnEntitiesRemoved);
		}

		#endregion

		#region Public

		/// <summary>
		/// Rebuilds the network from the ground entities among the given ones.
		/// </summary>
		public void Initialize(IEnumerable<GameEntity> entities)
		{
			_cells.Clear();
			AddCells(entities);
		}

		public void Dispose()
		{
			_messageBus.Unsubscribe<EntitiesAddedMessage>(OnEntitiesAdded);
			_messageBus.Unsubscribe<EntitiesRemovedMessage>(OnEntitiesRemoved);
			_cells.Clear();
			_visits.Clear();
		}

		/// <summary>
		/// The path cells beside the cell (four directions); empty off the network.
		/// </summary>
		public IEnumerable<Cell> GetNextCells(Cell cell)
		{
			return Neighbours(cell).Where(_cells.Contains).ToList();
		}

		/// <summary>
		/// A random path cell of the whole network, null when there is none.
		/// </summary>
		public Cell GetRandomCell()
		{
			return GetRandomCell(_cells);
		}

		public Cell GetRandomCell(IEnumerable<Cell> cells)
		{
			var list = cells.ToList();
			return list.Count == 0 ? null : list[_random.Next(list.Count)];
		}

		/// <summary>
		/// The path cell closest to the cell (the cell itself when it is one), null without paths.
		/// </summary>
		public Cell GetNearestCell(Cell cell)
		{
			return _cells.OrderBy(each => Math.Abs(each.X - cell.X) + Math.Abs(each.Y - cell.Y)).FirstOrDefault();
		}

		public void VisitCell(Cell cell, GameEntity visitor)
		{
			Dictionary<Cell, int> visits;
			if (!_visits.TryGetValue(visitor, out visits))
			{
				visits = new Dictionary<Cell, int>();
				_visits[visitor] = visits;
			}

			int count;
			visits.TryGetValue(cell, out count);
			visits[cell] = count + 1;
		}

		/// <summary>
		/// The cell the visitor visited least; a random one of them on a tie.
		/// </summary>
		public Cell GetLeastVisitedCell(IEnumerable<Cell> cells, GameEntity visitor)
		{
			Dictionary<Cell, int> visits;
			_visits.TryGetValue(visitor, out visits);
			var counted = cells.Select(each =>
			{
				int count = 0;
				if (visits != null)
				{
					visits.TryGetValue(each, out count);
				}
				return new { Cell = each, Count = count };
			}).ToList();
			if (counted.Count == 0)
			{
				return null;
			}

			int least = counted.Min(each => each.Count);
			return GetRandomCell(counted.Where(each => each.Count == least).Select(each => each.Cell));
		}

		/// <summary>
		/// The shortest walk over path cells from start to target (without start), null when the
		/// target can't be reached.
		/// </summary>
		public IEnumerable<Cell> FindPath(Cell start, Cell target)
		{
			var previous = new Dictionary<Cell, Cell> { { start, null } };
			var open = new Queue<Cell>();
			open.Enqueue(start);
			while (open.Count > 0)
			{
				Cell current = open.Dequeue();
				if (current == target)
				{
					var path = new List<Cell>();
					for (Cell each = target; each != start; each = previous[each])
					{
						path.Add(each);
					}
					path.Reverse();
					return path;
				}

				foreach (Cell next in GetNextCells(current))
				{
					if (!previous.ContainsKey(next))
					{
						previous[next] = current;
						open.Enqueue(next);
					}
				}
			}

			return null;
		}

		#endregion

		#region Private

		private static IEnumerable<Cell> Neighbours(Cell cell)
		{
			yield return cell.Translated(1, 0);
			yield return cell.Translated(-1, 0);
			yield return cell.Translated(0, 1);
			yield return cell.Translated(0, -1);
		}

		private static bool IsPath(GameEntity entity)
		{
			return entity.Renderer != null && entity.Renderer.Layer == EntityManager.GroundLayer && entity.Spatial != null;
		}

		private void AddCells(IEnumerable<GameEntity> entities)
		{
			foreach (var entity in entities.Where(IsPath))
			{
				_cells.UnionWith(entity.Spatial.OccupiedCells);
			}
		}

		private void OnEntitiesAdded(EntitiesAddedMessage message)
		{
			if (message.Sender == _entityManager && message.Layer == EntityManager.GroundLayer)
			{
				AddCells(message.Entities);
			}
		}

		private void OnEntitiesRemoved(EntitiesRemovedMessage message)
		{
			if (message.Sender == _entityManager && message.Layer == EntityManager.GroundLayer)
			{
				foreach (var entity in message.Entities.Where(IsPath))
				{
					_cells.ExceptWith(entity.Spatial.OccupiedCells);
				}
			}
		}

		#endregion
	}
}
