using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game.Entities.Modules;

namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// A thing in the park (animal, enclosure, visitor, path ...): a position (Spatial), a sprite
	/// (Renderer) and any number of modules that give it its behaviour and data.
	/// </summary>
	public class GameEntity
	{
		#region Fields

		private readonly List<object> _modules = new List<object>();

		private ISpatialModule _spatial;

		#endregion

		#region Properties

		public ISpatialModule Spatial
		{
			get { return _spatial; }
			set
			{
				_spatial = value;
				if (value != null)
				{
					value.Owner = this;
				}
			}
		}

		public SpriteRenderModule Renderer { get; set; }

		public GameEntityState CurrentState { get; set; }

		/// <summary>
		/// The entity manager that holds this entity, set by AddEntity. It stays after RemoveEntity,
		/// because the game removes an entity at once and again when the server confirms it.
		/// </summary>
		public IEntityManager EntityManager { get; set; }

		/// <summary>
		/// Whether the entity stands in its manager's park.
		/// </summary>
		public bool IsInPark
		{
			get { return EntityManager != null && EntityManager.Contains(this); }
		}

		#endregion

		#region Methods

		/// <summary>
		/// Adds a module; a module with a writable GameEntity Owner property gets this entity as its Owner.
		/// </summary>
		public void AddModule(object module)
		{
			if (module == null)
			{
				return;
			}

			_modules.Add(module);
			var owner = module.GetType().GetProperty("Owner", typeof(GameEntity));
			if (owner != null && owner.CanWrite)
			{
				owner.SetValue(module, this, null);
			}
		}

		public void RemoveModule(object module)
		{
			_modules.Remove(module);
		}

		/// <summary>
		/// The first module of type T (a class or an interface), or null.
		/// </summary>
		public T GetModule<T>()
		{
			foreach (var module in _modules)
			{
				if (module is T)
				{
					return (T)module;
				}
			}

			return default(T);
		}

		/// <summary>
		/// Every module of type T, in the order they were added.
		/// </summary>
		public IEnumerable<T> GetModules<T>()
		{
			return _modules.OfType<T>().ToList();
		}

		public bool HasModule<T>()
		{
			return _modules.Any(each => each is T);
		}

		public bool HasModule(Type type)
		{
			return _modules.Any(type.IsInstanceOfType);
		}

		/// <summary>
		/// Tells every ISpatialStateListener module of a move.
		/// </summary>
		internal void NotifyMoved(Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells)
		{
			foreach (var listener in GetModules<ISpatialStateListener>())
			{
				listener.OnSpatialMoved(old, @new, oldOccupiedCells);
			}
		}

		internal void NotifyFlipped(IEnumerable<Cell> oldOccupiedCells)
		{
			foreach (var listener in GetModules<ISpatialStateListener>())
			{
				listener.OnSpatialFlipped(oldOccupiedCells);
			}
		}

		internal void NotifyDeformed(IEnumerable<Cell> oldOccupiedCells)
		{
			foreach (var listener in GetModules<ISpatialStateListener>())
			{
				listener.OnDeformed(oldOccupiedCells);
			}
		}

		public override string ToString()
		{
			return "GameEntity(" + (Renderer != null ? Renderer.SpriteName : "?") + ")";
		}

		#endregion
	}
}
