/*
 * Wraps the two read calls of the remote "Employees" service. Each Get method builds a message,
 * lets its call object prepare it and queues it. The reply arrives through that call's OnComplete,
 * which EmployeeManager subscribes to.
 */
using System.Collections.Generic;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;

namespace GalsaNia.Quatatia.Modules.Employees
{
	/// <summary>
	/// Remote calls of the "Employees" service: the employees on offer and the player's slots.
	/// </summary>
	public class EmployeeService : BaseService
	{
		/// <summary>
		/// Public so owners can attach OnComplete handlers; each field is created once and used for
		/// every request.
		/// </summary>
		public readonly UpJsonCall<List<VOEmployee>> getEmployees;
		public readonly UpJsonCall<List<VOEmployeeSlot>> getEmployeeSlots;

		public EmployeeService(IRemoteServices remoting) : base(remoting, "Employees")
		{
			getEmployees = new UpJsonCall<List<VOEmployee>>(this, "getEmployees");
			getEmployeeSlots = new UpJsonCall<List<VOEmployeeSlot>>(this, "getEmployeeSlots");
		}

		public void GetEmployees()
		{
			var message = RemoteServices.CreateMessage();
			getEmployees.PrepareMessage(message);
			RemoteServices.QueueMessage(getEmployees, message);
		}

		public void GetEmployeeSlots()
		{
			var message = RemoteServices.CreateMessage();
			getEmployeeSlots.PrepareMessage(message);
			RemoteServices.QueueMessage(getEmployeeSlots, message);
		}
	}
}
