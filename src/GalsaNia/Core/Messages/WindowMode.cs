namespace GalsaNia.Core.Messages
{
	/// <summary>
	/// How a window or overlay blocks the screen behind it: Regular blocks nothing, FullyModal
	/// blocks all input behind it, RessourcesUsable blocks the park but leaves the resource
	/// (balance) widgets usable.
	/// </summary>
	public enum WindowMode
	{
		Regular,
		FullyModal,
		RessourcesUsable
	}
}
