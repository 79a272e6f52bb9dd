using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Employees.Messages
{
	/// <summary>
	/// Published when a slot was unlocked or got a new employee.
	/// </summary>
	public class EmployeeSlotChanged : MessageBase
	{
		public EmployeeSlotChanged(object sender, IEmployeeSlot slot) : base(sender)
		{
			ChangedSlot = slot;
		}

		public IEmployeeSlot ChangedSlot { get; private set; }
	}
}
