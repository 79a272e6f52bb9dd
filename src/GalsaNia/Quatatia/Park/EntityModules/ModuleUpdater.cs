using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Quatatia.Park.Simulation;


/// <summary>
/// This module forwards the AdvanceSimulation and UpdateSimulation calls to all modules of its entity registered as ISimulationListener.
/// To be able to do this it can not register itself as ISimulationListener and should only be used from main entity
/// </summary>
namespace GalsaNia.Quatatia.Park.EntityModules
{
    /// <summary>
    /// Forwards simulation calls to every ISimulationListener module of its entity; it must not
    /// register itself as a listener, or each call would reach it again.
    /// </summary>
    public class ModuleUpdater
    {
        private GameEntity _entity;
        public ModuleUpdater(GameEntity entity)
        {
            _entity = entity;
        }

        /// <summary>
        /// Forwards the "AdvanceSimulation" call to all sub modules that implement ISimulationListener.
        /// </summary>
        public void AdvanceSimulation(ParkState state)
        {
            // Modules are called in the order GetModules returns them.
            foreach (ISimulationListener each in _entity.GetModules<ISimulationListener>())
            {
                each.AdvanceSimulation(state);
            }
        }

        public void UpdateSimulation()
        {
            foreach (ISimulationListener each in _entity.GetModules<ISimulationListener>())
            {
                each.UpdateSimulation();
            }
        }

    }
}
