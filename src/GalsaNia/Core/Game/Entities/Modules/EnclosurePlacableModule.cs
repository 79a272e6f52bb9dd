using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Core.Game.Entities.Modules
{
    /// <summary>
    /// An enclosure may overlap animals and enclosure objects, which it can contain; any other
    /// entity or a blocked path still blocks it.
    /// </summary>
    class EnclosurePlacableModule : GenericEntityPlacableModule
    {
        public EnclosurePlacableModule(GameEntity entity)
            : base(entity)
        {
        }

        protected override System.Collections.Generic.IEnumerable<Cell> FindInvalidCells()
        {
            // Always tests the current occupied cells, with no shift.
            return _entity.Spatial.OccupiedCells.Where(
                each =>
                PathManager.IsBlocked(each)
                || _entity.EntityManager.GetNonGroundEntitiesAt(each)
                       .Where(
                           eachInner =>
                           !eachInner.HasModule(typeof (AnimalPlacementModule))
                           && !eachInner.HasModule(typeof (EnclosureObjectDataProvider)))
                       .Except(Enumerable.Repeat(_entity, 1)).Any());
        }
        
        private IPathManager PathManager
        {
            get { return ServiceLocator.Instance.GetService<IInstanceManager>().Own.PathManager; }
        }
    }
}
