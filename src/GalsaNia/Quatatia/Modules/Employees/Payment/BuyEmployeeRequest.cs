/*
 * Hires an employee into a slot as a payment request. The employee's price and 1 go to the base.
 * PerformPurchase sends the slot and the employee through EmployeePaymentService and hands the
 * reply to the base's result or fault handler.
 */
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Modules.Employees.Payment
{
	/// <summary>
	/// Hires an employee into a slot for the employee's price.
	/// </summary>
	public class BuyEmployeeRequest : BasePaymentRequest<EmployeePaymentService, BuyEmployeeResponse>
	{
		private readonly IEmployeeSlot _slot;
		private readonly IEmployee _employee;

		public BuyEmployeeRequest(IEmployeeSlot slot, IEmployee employee, EmployeePaymentService service, ICardManager cards) : base(employee.Price, 1, service)
		{
			_slot = slot;
			_employee = employee;
		}

		protected override void PerformPurchase()
		{
			Service.BuyEmployee(_slot, _employee, OnPerformPurchaseResult, OnPerformPurchaseFault);
		}
	}
}
