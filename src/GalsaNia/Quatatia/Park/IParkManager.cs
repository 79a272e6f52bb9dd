using System;
using GalsaNia.Quatatia.Park.Simulation;
using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// Loads one park (prototypes, park objects, park state) into its entity manager.
	/// </summary>
	public interface IParkManager
	{
		VOPark ParkData { get; }

		bool IsInitialized { get; }

		int TotalVisitors { get; }

		/// <summary>
		/// Loads the park; callback runs once it is complete.
		/// </summary>
		void Initialize(Action callback = null);

		void DeInitialize();

		void UpdateParkState(ParkState state);

		void ResizePark(VOPark newData);
	}
}
