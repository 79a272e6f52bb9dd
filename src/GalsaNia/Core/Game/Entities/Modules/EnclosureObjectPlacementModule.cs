/*
 * Decides whether an enclosure-object entity may stand where it is or at a candidate cell. Both
 * checks look for an enclosure container among the non-ground entities on the footprint and
 * require it to report a valid enclosure. Both also refuse the object when the container already
 * holds another object of the same enclosure-object type. GetInvalidCells checks the current
 * position and leaves the per-cell verdict to the container. AnyInvalidCellsAt shifts the
 * footprint to the candidate and also rejects cells that hold other entities, are path-blocked or
 * lie outside the container's inner cells.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Core.Game.Entities.Modules
{
    class EnclosureObjectPlacementModule : IPlacableModule
    {
        private readonly GameEntity _entity;

        public EnclosureObjectPlacementModule(GameEntity entity)
        {
            _entity = entity;
        }

        public IEnumerable<Cell> GetInvalidCells(out IEnumerable<NotPlacableReason> reasons)
        {
            // Only the first container found on any footprint cell is used; if the footprint
            // touches several, iteration order decides which one.
            EnclosureContainerModule containereModule =
                _entity.Spatial.OccupiedCells.SelectMany(each => _entity.EntityManager.GetNonGroundEntitiesAt(each))
                    .SelectMany(each => each.GetModules<EnclosureContainerModule>())
                    .FirstOrDefault();

            // With no usable enclosure the whole footprint is reported invalid, with NoEnclosure
            // as the only reason.
            if (containereModule == null
                || containereModule.IsValidEnclosure() == false)
            {
                reasons = Enumerable.Repeat(NotPlacableReason.NoEnclosure, 1);
                return _entity.Spatial.OccupiedCells;
            }

            // This runs before the container is asked, so a duplicate yields AlreadyPlaced instead
            // of any per-cell reasons.
            if (IsAlreadyPlaced(containereModule))
            {
                reasons = Enumerable.Repeat(NotPlacableReason.AlreadyPlaced, 1);
                return _entity.Spatial.OccupiedCells;
            }

            return containereModule.GetInvalidCells(_entity, out reasons);
        }

        public bool AnyInvalidCellsAt(Cell cell)
        {
            // Offset from the current anchor to the candidate: anchor (4,7) and candidate (6,5)
            // give (2,-2), and every occupied cell is shifted by that.
            int cellMovementX = cell.X - _entity.Spatial.Cell.X;
            int cellMovementY = cell.Y - _entity.Spatial.Cell.Y;

            EnclosureContainerModule containerModule =
                _entity.Spatial.OccupiedCells.SelectMany(each => _entity.EntityManager.GetNonGroundEntitiesAt(each.Translated(cellMovementX, cellMovementY)))
                    .SelectMany(each => each.GetModules<EnclosureContainerModule>())
                    .FirstOrDefault();

            if (containerModule == null
                || containerModule.IsValidEnclosure() == false)
            {
                return true;
            }

            foreach (var each in _entity.Spatial.OccupiedCells)
            {
                // Containers and this entity itself are excluded, so only other objects on the
                // shifted cell count as blockers.
                var entitiesOnCell =
                    _entity.EntityManager.GetNonGroundEntitiesAt(each.Translated(cellMovementX, cellMovementY))
                        .Where(e => !e.HasModule<EnclosureContainerModule>()).Except(Enumerable.Repeat(_entity, 1));

                bool pathBlocked =
                    Core.Service.ServiceLocator.Instance.GetService<Quatatia.Park.IInstanceManager>()
                        .Own.PathManager.IsBlocked(each.Translated(cellMovementX, cellMovementY));

                // A shifted cell outside the container's inner cells, for example on its border,
                // makes the position invalid.
                bool cellIsInvalid =
                    !containerModule.GetInnerCells().Contains(each.Translated(cellMovementX, cellMovementY));

                // The first failing cell ends the check; the remaining cells are not examined.
                if (entitiesOnCell.Any() || pathBlocked || cellIsInvalid)
                {
                    return true;
                }
            }

            // The same-type check runs only once every shifted cell has passed.
            var isAlreadyPlaced = IsAlreadyPlaced(containerModule);
            if (isAlreadyPlaced)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Matches this entity's enclosure-object type against the providers of all units in the
        /// container. Providers owned by this entity are skipped, so an object that already sits
        /// inside does not count against itself.
        /// </summary>
        private bool IsAlreadyPlaced(EnclosureContainerModule container)
        {
            var containedEnclosureObjectDataProviders = container.ContainedUnits.SelectMany(each => each.GetModules<EnclosureObjectDataProvider>());

            EnclosureObjectDataProvider myEnclosureObjectDataProvider = _entity.GetModule<EnclosureObjectDataProvider>();
            bool alreadyContainsEnclosureObjectOfSameType =
                containedEnclosureObjectDataProviders.Any(each => each.Owner != _entity && each.EnclosureObjectType == myEnclosureObjectDataProvider.EnclosureObjectType);

            return alreadyContainsEnclosureObjectOfSameType;
        }

        public IEnumerable<Cell> GetOccupiedCells()
        {
            return _entity.Spatial.OccupiedCells;
        }
    }
}
