namespace GalsaNia.Quatatia.Park.Simulation
{
	/// <summary>
	/// Called when a park state has taken in new simulation data from the server.
	/// </summary>
	public delegate void OnDataReceived();
}
