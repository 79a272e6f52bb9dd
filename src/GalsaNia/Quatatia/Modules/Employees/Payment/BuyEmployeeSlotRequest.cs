/*
 * Unlocks a slot for the slot's own price as a payment request. PerformPurchase sends the slot
 * through EmployeePaymentService and routes the reply to the base's result or fault handler.
 */
using GalsaNia.Quatatia.Payment.Requests;

namespace GalsaNia.Quatatia.Modules.Employees.Payment
{
	/// <summary>
	/// Unlocks a locked employee slot for its price.
	/// </summary>
	public class BuyEmployeeSlotRequest : BasePaymentRequest<EmployeePaymentService, BuyEmployeeSlotResponse>
	{
		private readonly IEmployeeSlot _slot;

		public BuyEmployeeSlotRequest(IEmployeeSlot slot, EmployeePaymentService service) : base(slot.Price, 1, service)
		{
			_slot = slot;
		}

		protected override void PerformPurchase()
		{
			Service.BuyEmployeeSlot(_slot, OnPerformPurchaseResult, OnPerformPurchaseFault);
		}
	}
}
