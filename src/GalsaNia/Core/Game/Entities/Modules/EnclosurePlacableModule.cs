/*
 * Placement check for enclosure entities. Animals and enclosure objects on the footprint do not
 * block the enclosure, while path-blocked cells and any other non-ground entity still do.
 */
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Core.Game.Entities.Modules
{
    class EnclosurePlacableModule : GenericEntityPlacableModule
    {
        public EnclosurePlacableModule(GameEntity entity)
            : base(entity)
        {
        }

        /// <summary>
        /// Replaces the base rule, so both the cached refresh and AnyInvalidCellsAt apply this
        /// filter.
        /// </summary>
        protected override System.Collections.Generic.IEnumerable<Cell> FindInvalidCells(Cell pos = null)
        {
            // The occupied cells are shifted by the move to the given cell (none for the current one).
            if (pos == null) pos = _entity.Spatial.Cell;
            int cellMovementX = pos.X - _entity.Spatial.Cell.X;
            int cellMovementY = pos.Y - _entity.Spatial.Cell.Y;
            return _entity.Spatial.OccupiedCells.Select(each => each.Translated(cellMovementX, cellMovementY)).Where(
                each =>
                PathManager.IsBlocked(each)
                || _entity.EntityManager.GetNonGroundEntitiesAt(each)
                       .Where(
                           eachInner =>
                           !eachInner.HasModule(typeof (AnimalPlacementModule))
                           && !eachInner.HasModule(typeof (EnclosureObjectDataProvider)))
                       .Except(Enumerable.Repeat(_entity, 1)).Any());
        }
        
        /// <summary>
        /// Resolved through the service locator on every access, not stored.
        /// </summary>
        private IPathManager PathManager
        {
            get { return ServiceLocator.Instance.GetService<IInstanceManager>().Own.PathManager; }
        }
    }
}
