using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Employees.Payment
{
	/// <summary>
	/// Reply of Payment.buyEmployee: Data is the slot with its new employee.
	/// </summary>
	public class BuyEmployeeResponse : PaymentResponse
	{
		public VOEmployeeSlot Data { get; set; }
	}
}
