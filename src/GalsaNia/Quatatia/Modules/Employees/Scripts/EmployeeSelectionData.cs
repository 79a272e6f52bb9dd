using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Employees.Scripts
{
	/// <summary>
	/// Data of the employee selection popup: the employees for hire and the employee cards the
	/// player holds.
	/// </summary>
	public class EmployeeSelectionData : StandardNotificationData
	{
		public IEnumerable<IEmployee> Employees { get; set; }

		public IEnumerable<ICard> FreeEmployees { get; set; }
	}
}
