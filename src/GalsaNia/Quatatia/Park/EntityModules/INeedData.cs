namespace GalsaNia.Quatatia.Park.EntityModules
{
	/// <summary>
	/// One need of a park object (an animal's food, care or fun), read and written in place.
	/// </summary>
	public interface INeedData
	{
		float CurrentNeed { get; set; }
	}
}
