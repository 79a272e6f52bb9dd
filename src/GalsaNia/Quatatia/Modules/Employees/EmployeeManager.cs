/*
 * Holds the employees on offer and the player's employee slots. InitializeSelf asks for the
 * employees. Their reply stores the list and then asks for the slots. The slots' reply merges each
 * slot and only then marks the service initialized. Paid slot unlocks and paid hires run the same
 * merge.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Employees.Messages;
using GalsaNia.Quatatia.Modules.Employees.Payment;
using GalsaNia.Quatatia.Payment.Messages;

namespace GalsaNia.Quatatia.Modules.Employees
{
	/// <summary>
	/// Keeps the employees on offer and the player's slots (seeded by the start data) and takes
	/// over the slots of paid slot unlocks and hires.
	/// </summary>
	public class EmployeeManager : InitializableService, IEmployeeManager
	{
		private readonly EmployeeService _service;
		private List<VOEmployee> _employees = new List<VOEmployee>();
		private readonly List<IEmployeeSlot> _slots = new List<IEmployeeSlot>();

		public EmployeeManager(IMessageBus bus, EmployeeService service) : base(bus)
		{
			_service = service;
			_service.getEmployees.OnComplete += GetEmployeesOnComplete;
			_service.getEmployeeSlots.OnComplete += GetEmployeeSlotsOnComplete;
		}

		protected override void InitializeSelf()
		{
			AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage<BuyEmployeeSlotResponse>>(m => UpdateSlot(m.Response.Data)));
			AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage<BuyEmployeeResponse>>(m => UpdateSlot(m.Response.Data)));
			// Both calls are seeded by the start data; the slots need the employees to resolve.
			_service.GetEmployees();
		}

		public IEnumerable<IEmployee> GetEmployees()
		{
			return _employees.Cast<IEmployee>();
		}

		public IEnumerable<IEmployeeSlot> GetEmployeeSlots()
		{
			return _slots;
		}

		private void GetEmployeesOnComplete(List<VOEmployee> employees)
		{
			// A null reply counts as no employees, so the lookups in UpdateSlot still work on an
			// empty list.
			_employees = employees ?? new List<VOEmployee>();
			_service.GetEmployeeSlots();
		}

		private void GetEmployeeSlotsOnComplete(List<VOEmployeeSlot> slots)
		{
			// A null slot list counts as no slots, and the service is still marked initialized
			// below.
			foreach (var slot in slots ?? new List<VOEmployeeSlot>())
			{
				UpdateSlot(slot, false);
			}
			IsInitializedSelf = true;
		}

		private void UpdateSlot(VOEmployeeSlot data, bool publish = true)
		{
			if (data == null)
			{
				return;
			}
			// The slot's employee is looked up by id in the list stored by GetEmployeesOnComplete,
			// which is why the employees must arrive first. If there is no id, or no employee has
			// that id (say EmployeeId 7 when only 3 and 5 are listed), Employee is set to null.
			data.Employee = data.EmployeeId.HasValue ? _employees.FirstOrDefault(each => each.Id == data.EmployeeId.Value) : null;
			// Keeps one entry per slot id. An existing entry takes the new data through Update;
			// otherwise the incoming object itself is stored as the slot.
			var slot = _slots.FirstOrDefault(each => each.Id == data.Id);
			if (slot != null)
			{
				slot.Update(data);
			}
			else
			{
				_slots.Add(slot = data);
			}
			// The initial load passes false, so seeding the slots sends no EmployeeSlotChanged;
			// unlocks and hires do send it.
			if (publish)
			{
				_bus.Publish(new EmployeeSlotChanged(this, slot));
			}
		}
	}
}
