using GalsaNia.Quatatia.ValueObjects;

namespace GalsaNia.Quatatia.Park.EntityModules
{
	/// <summary>
	/// Base of the data wrappers that expose part of a park object's server data.
	/// </summary>
	public class StubData
	{
		public StubData(VOParkObject data)
		{
			Data = data;
		}

		/// <summary>
		/// The wrapped park object.
		/// </summary>
		public VOParkObject Data { get; private set; }
	}
}
