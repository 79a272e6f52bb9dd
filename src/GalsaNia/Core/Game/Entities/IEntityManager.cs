using System.Collections.Generic;

namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// Holds the entities of one park.
	/// </summary>
	public interface IEntityManager
	{
		void AddEntity(GameEntity entity);

		void AddEntities(IEnumerable<GameEntity> entities);

		void RemoveEntity(GameEntity entity);

		void RemoveEntities(IEnumerable<GameEntity> entities);

		IEnumerable<GameEntity> GetEntities();

		bool Contains(GameEntity entity);

		/// <summary>
		/// Entities whose kind (ITemplateNameProviderModule) is the given type.
		/// </summary>
		IEnumerable<GameEntity> GetEntitiesOfType(GameEntityType type);

		/// <summary>
		/// Entities that occupy the cell, without ground (path) entities.
		/// </summary>
		IEnumerable<GameEntity> GetNonGroundEntitiesAt(Cell cell);
	}
}
