using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Employees.Payment
{
	/// <summary>
	/// Reply of Payment.buyEmployeeSlot: Data is the unlocked slot.
	/// </summary>
	public class BuyEmployeeSlotResponse : PaymentResponse
	{
		public VOEmployeeSlot Data { get; set; }
	}
}
