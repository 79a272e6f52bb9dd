/*
 * Default placement rule: a footprint cell is invalid when the path manager reports it blocked or
 * a non-ground entity other than this one stands on it. The move, flip and deform callbacks
 * recompute a cached list of invalid cells and reasons, and GetInvalidCells returns that cache.
 * AnyInvalidCellsAt evaluates a candidate anchor directly without touching the cache. Subclasses
 * change the rule by overriding FindInvalidCells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Core.Game.Entities.Modules
{
    class GenericEntityPlacableModule : ISpatialStateListener, IPlacableModule
    {
        protected readonly GameEntity _entity;
        /// <summary>
        /// Cache filled by RenewInvalidCellsAndReasons; it stays empty until the first spatial
        /// callback.
        /// </summary>
        private readonly List<Cell> _invalidCells;
        private readonly List<NotPlacableReason> _reasons;

        public GenericEntityPlacableModule(GameEntity entity)
        {
            _entity = entity;
            _invalidCells = new List<Cell>();
            _reasons = new List<NotPlacableReason>();
        }

        /// <summary>
        /// Clears and refills both lists. PlaceOccupied is added once, however many cells fail, and
        /// is the only reason this class reports.
        /// </summary>
        private void RenewInvalidCellsAndReasons()
        {
            _reasons.Clear();
            _invalidCells.Clear();
            _invalidCells.AddRange(FindInvalidCells());

            if (_invalidCells.Any())
            {
                _reasons.Add(NotPlacableReason.PlaceOccupied);
            }
        }

        /// <summary>
        /// Hands out the cached lists themselves, so callers see them change on the next refresh.
        /// </summary>
        public IEnumerable<Cell> GetInvalidCells(out IEnumerable<NotPlacableReason> reasons)
        {
            reasons = _reasons;
            return _invalidCells;
        }

        /// <summary>
        /// Override point used by both the cached refresh and the candidate check.
        /// </summary>
        protected virtual IEnumerable<Cell> FindInvalidCells(Cell pos = null)
        {
            return GetInvalidCells(pos);
        }

        public bool AnyInvalidCellsAt(Cell cell)
        {
            return FindInvalidCells(cell).Count() > 0;
        }
        
        /// <summary>
        /// A null position means the current anchor, giving a zero offset. An occupied cell at
        /// (3,3) with anchor (2,2) and candidate (5,2) is tested at (6,3).
        /// </summary>
        private IEnumerable<Cell> GetInvalidCells(Cell pos = null)
        {
            IEnumerable<Cell> invalidcells = new List<Cell>();
        
            if(pos == null) pos = _entity.Spatial.Cell;
        
            int cellMovementX = pos.X - _entity.Spatial.Cell.X;
            int cellMovementY = pos.Y - _entity.Spatial.Cell.Y;
        
            // A null or empty footprint yields an empty list, which counts as placeable.
            if (_entity.Spatial.OccupiedCells != null && _entity.Spatial.OccupiedCells.Count > 0)
            {
                try
                {
                        invalidcells = _entity.Spatial.OccupiedCells
                            .Where(
                                each =>
                                _entity.EntityManager.GetNonGroundEntitiesAt(
                                    each.Translated(cellMovementX, cellMovementY))
                                    .Except(Enumerable.Repeat(_entity, 1))
                                    .Any()
                                    || ServiceLocator.Instance.GetService<Quatatia.Park.IInstanceManager>().
                                           Own.PathManager.IsBlocked(each.Translated(cellMovementX, cellMovementY)));
                    
                } catch (Exception e)
                {
                }
            
            }
        
            return invalidcells;
        }

        /// <summary>
        /// All three callbacks ignore their arguments and simply recompute from the entity's
        /// current spatial state.
        /// </summary>
        public void OnSpatialMoved(Cell old, Cell @new, IEnumerable<Cell> oldOccupiedCells)
        {
            RenewInvalidCellsAndReasons();
        }

        public void OnSpatialFlipped(IEnumerable<Cell> oldOccupiedCells)
        {
            RenewInvalidCellsAndReasons();
        }

        public void OnDeformed(IEnumerable<Cell> oldOccupiedCells)
        {
            RenewInvalidCellsAndReasons();
        }

        public IEnumerable<Cell> GetOccupiedCells()
        {
            return _entity.Spatial.OccupiedCells;
        }
    }
}
