using System;
using System.Collections.Generic;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Employees.Scripts
{
	/// <summary>
	/// Popup to pick the employee to hire into a free slot: one picker per employee type, each
	/// listing the employees of its type; the picker last chosen gives SelectedEmployee.
	/// </summary>
	public class EmployeeSelectionNotification : AbstractNotification<EmployeeSelectionData>
	{
		#region Public Fields

		public EmployeeViewModel[] EmployeeTypes;

		#endregion


		#region Properties

		public IEmployee SelectedEmployee { get; private set; }

		#endregion


		#region Protected Methods

		protected override void ProcessData( EmployeeSelectionData data )
		{
			base.ProcessData( data );
			SelectedEmployee = null;
			List<IGrouping<string, IEmployee>> groups = data.Employees.GroupBy( each => each.Type ).ToList();
			for ( int i = 0; i < EmployeeTypes.Length; i++ )
			{
				EmployeeViewModel picker = EmployeeTypes[i];
				picker.OnEmployeeSelected -= OnEmployeeSelected;
				picker.ClearList();
				picker.gameObject.SetActive( i < groups.Count );
				if ( i >= groups.Count )
				{
					continue;
				}
				foreach ( IEmployee employee in groups[i] )
				{
					picker.AddEmployee( employee );
				}
				picker.Selected = false;
				picker.OnEmployeeSelected += OnEmployeeSelected;
			}
		}

		#endregion


		#region Private Methods

		private void OnEmployeeSelected( object sender, EventArgs args )
		{
			EmployeeViewModel chosen = (EmployeeViewModel)sender;
			SelectedEmployee = chosen.SelectedEmployee;
			foreach ( EmployeeViewModel picker in EmployeeTypes )
			{
				picker.Selected = picker == chosen;
			}
		}

		#endregion
	}
}
