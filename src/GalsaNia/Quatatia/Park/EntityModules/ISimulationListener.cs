using GalsaNia.Quatatia.Park.Simulation;

namespace GalsaNia.Quatatia.Park.EntityModules
{
	/// <summary>
	/// Follows the park simulation: AdvanceSimulation on each new server park state (sim tick),
	/// UpdateSimulation on each game tick.
	/// </summary>
	public interface ISimulationListener
	{
		void AdvanceSimulation(ParkState state);

		void UpdateSimulation();
	}
}
