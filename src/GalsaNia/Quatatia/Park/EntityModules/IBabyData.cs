using System;

namespace GalsaNia.Quatatia.Park.EntityModules
{
	/// <summary>
	/// Data of an animal that may still grow up.
	/// </summary>
	public interface IBabyData
	{
		DateTime? AdultDate { get; set; }
	}
}
