namespace GalsaNia.Quatatia.Park.EntityModules
{
	/// <summary>
	/// A module that does the action of a pin (feed, water, collect ...) when the player taps it.
	/// </summary>
	public interface IPinActionHandler
	{
		void CommitPinAction(string pinName);
	}
}
