using GalsaNia.Quatatia.Payment.Scripts;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Employees.Scripts
{
	/// <summary>
	/// One employee slot of the employee window: locked (with the price to unlock it), free, or
	/// occupied by an employee until the contract expires.
	/// </summary>
	public class EmployeeSlotViewModel : ViewModelBehavior
	{
		#region Public Fields

		public GameObject LockedState;

		public GameObject EmptyState;

		public GameObject OccupiedState;

		public CurrencyLabel Price;

		public EmployeeImage Image;

		public UILabel Name;

		public UILabel RemainingTime;

		#endregion


		#region Private Fields

		private IEmployeeSlot _slot;

		#endregion


		#region Properties

		/// <summary>
		/// The slot shown; null while the list entry shows nothing.
		/// </summary>
		public IEmployeeSlot Slot
		{
			get { return _slot; }
			set
			{
				_slot = value;
				Refresh();
			}
		}

		public bool IsLocked
		{
			get { return _slot != null && _slot.Locked; }
		}

		public bool IsOccupied
		{
			get { return _slot != null && _slot.EmployeeId.HasValue && _slot.Employee != null; }
		}

		#endregion


		#region Private Methods

		private void Refresh()
		{
			LockedState.SetActive( IsLocked );
			EmptyState.SetActive( _slot != null && !IsLocked && !IsOccupied );
			OccupiedState.SetActive( IsOccupied );
			if ( IsLocked )
			{
				Price.Price = _slot.Price;
			}
			if ( IsOccupied )
			{
				Image.Employee = _slot.Employee;
				Name.text = Loca.Get( "employee_" + _slot.Employee.Name );
				RemainingTime.text = _slot.EmployeeDeltaExpires == null ? string.Empty : _slot.EmployeeDeltaExpires.GetRemainingTimeString();
			}
		}

		#endregion
	}
}
