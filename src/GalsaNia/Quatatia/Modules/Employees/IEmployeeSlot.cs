using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Employees
{
	/// <summary>
	/// A slot for one employee; a locked slot must be bought first.
	/// </summary>
	public interface IEmployeeSlot
	{
		int Id { get; }

		bool Locked { get; }

		int? EmployeeId { get; }

		IEmployee Employee { get; }

		DeltaTime EmployeeDeltaExpires { get; }

		IPrice Price { get; }

		void Update(IEmployeeSlot data);
	}
}
