using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Employees
{
	/// <summary>
	/// An employee the player can hire into a slot for Duration days.
	/// </summary>
	public interface IEmployee
	{
		int Id { get; }

		string Name { get; }

		/// <summary>
		/// One of EmployeeTypes.
		/// </summary>
		string Type { get; }

		float Duration { get; }

		/// <summary>
		/// Duration in seconds.
		/// </summary>
		float DurationSeconds { get; }

		IPrice Price { get; }

		bool IsForFree { get; }
	}
}
