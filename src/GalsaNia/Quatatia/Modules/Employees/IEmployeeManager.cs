using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Employees
{
	/// <summary>
	/// The employees on offer and the player's employee slots.
	/// </summary>
	public interface IEmployeeManager
	{
		IEnumerable<IEmployee> GetEmployees();

		IEnumerable<IEmployeeSlot> GetEmployeeSlots();
	}
}
