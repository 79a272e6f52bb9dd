/*
 * Sends the two paid employee actions to the remote "Payment" service. Each method builds a new
 * UpJsonCall for its action and passes the ids as arguments. The typed reply or a WebError is
 * handed to the given callbacks.
 */
using System;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Modules.Employees.Payment
{
	/// <summary>
	/// Paid employee calls on the "Payment" service: unlocking a slot and hiring an employee.
	/// </summary>
	public class EmployeePaymentService : BaseService
	{
		public EmployeePaymentService(IRemoteServices remoting) : base(remoting, "Payment")
		{
		}

		public void BuyEmployeeSlot(IEmployeeSlot slot, Action<BuyEmployeeSlotResponse> resultCallback, Action<WebError> errorCallback = null)
		{
			new UpJsonCall<BuyEmployeeSlotResponse>(this, "buyEmployeeSlot").Call(resultCallback, errorCallback, slot.Id);
		}

		public void BuyEmployee(IEmployeeSlot slot, IEmployee employee, Action<BuyEmployeeResponse> resultCallback, Action<WebError> errorCallback = null)
		{
			// The arguments go in this order: slot id, then employee id.
			new UpJsonCall<BuyEmployeeResponse>(this, "buyEmployee").Call(resultCallback, errorCallback, slot.Id, employee.Id);
		}
	}
}
