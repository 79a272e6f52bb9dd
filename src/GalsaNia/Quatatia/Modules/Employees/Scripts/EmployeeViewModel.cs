/*
 * Shows one employee offer at a time out of a list, with previous and next buttons to step through
 * it. AddEmployee grows the list, sorts it by duration and selects the first entry. SelectEmployee
 * fills the name, duration, background, price or free label and tooltip, sets which buttons are
 * enabled and raises OnEmployeeSelected. The list and the selected employee are shared state:
 * SelectEmployee and the click handlers need a non-null list that contains the current selection.
 */
namespace GalsaNia.Quatatia.Modules.Employees.Scripts
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using GalsaNia.Quatatia.Modules.ToolTips;
    using GalsaNia.Quatatia.Services;
    using GalsaNia.Quatatia.Payment.Scripts;
    using GalsaNia.Quatatia.Helper;

    public class EmployeeViewModel : ViewModelBehavior
    {
        public UILabel Name;

        public UILabel Duration;

        public UILabel ForFree;

        public UIButton ButtonNext;

        public UIButton ButtonPrev;

        public CurrencyLabel CurrencyLabel;

        public EmployeeImage Image;

        public UISprite Back;

        public UIToggle SelectedToggle;

        public ToolTip ToolTip;

        public event EventHandler OnEmployeeSelected
        {
            add { this.OnEmployeeSelectedInvoker += value; }
            remove { this.OnEmployeeSelectedInvoker -= value; }
        }

        /// <summary>
        /// Backing delegate for the custom event accessors; it stays null until a handler is added,
        /// so it is checked before being invoked.
        /// </summary>
        private EventHandler OnEmployeeSelectedInvoker = null;

        private List<IEmployee> _employees = null;

        public IEnumerable<IEmployee> Employees
        {
            get { return _employees; }
        }

        private IEmployee _selectedEmployee = null;

        public IEmployee SelectedEmployee
        {
            get { return _selectedEmployee; }
        }

        public void ClearList()
        {
            // Setting the list to null makes the next AddEmployee start a fresh list.
            _employees = null;
            _selectedEmployee = null;
        }

        public void AddEmployee(IEmployee employee)
        {
            if (HelperExtensions.IsNull(_employees))
            {
                _employees = new List<IEmployee>();
            }

            _employees.Add(employee);
            // The list is re-sorted after every add, so the next line always selects the
            // shortest-duration employee. For example, adding a 3-day employee after a 1-day one
            // leaves the 1-day one selected. List.Sort is not stable, so entries with equal
            // durations may swap places.
            _employees.Sort(SortByDuration);

            if (_employees.Count > 0)
            {
                SelectEmployee(_employees[0]);
            }

            // The previous and next buttons are only shown when there are at least two entries to
            // step between.
            if (_employees.Count > 1)
            {
                EnableEmployeeSelection();
            }
            else
            {
                DisableEmployeeSelection();
            }
        }

        public void Reset()
        {
            // Unlike ClearList, this leaves an empty list rather than null and keeps the current
            // selection.
            _employees = new List<IEmployee>();
        }

        public void SelectEmployee(IEmployee employee)
        {
            _selectedEmployee = employee;

            // Localization keys are built from the raw name, so a name such as "trash_expert"
            // reads key "employee_trash_expert". Duration fills the "days" placeholder as text.
            Name.text = Loca.Get("employee_" + employee.Name);
            Duration.text = Loca.Get("employee_duration_days", "days", employee.Duration + string.Empty);
            Image.Employee = employee;
            // The background sprite follows the type, for example "panel_plant". MakePixelPerfect
            // then resizes the sprite to its native size.
            Back.spriteName = "panel_" + employee.Type;
            Back.MakePixelPerfect();

            // A free employee shows the free label and hides the price. A paid one does the
            // reverse and passes its price to the currency label.
            if (_selectedEmployee.IsForFree)
            {
                ForFree.gameObject.SetActive(true);
                CurrencyLabel.gameObject.SetActive(false);
                ForFree.text = Loca.Get("employee_selection_for_free");
            }
            else
            {
                ForFree.gameObject.SetActive(false);
                CurrencyLabel.gameObject.SetActive(true);
                CurrencyLabel.Price = _selectedEmployee.Price;
            }

            // The tooltip key maps type words to role words and moves "_expert" to the front. For
            // example, "care_expert" becomes "keeper_expert" and then "expert_keeper", and
            // "trash_normal" becomes "dustman".
            string toolTipType = employee.Name.Replace("_normal", string.Empty).Replace("trash", "dustman").Replace("plant", "gardener").Replace("care", "keeper");
            if (toolTipType.Contains("_expert"))
            {
                toolTipType = toolTipType.Replace("_expert", string.Empty);
                toolTipType = "expert_" + toolTipType;
            }

            ToolTip.Text = Loca.Get("tt_employee_selection_slot_" + toolTipType);

            // Buttons are enabled by position: previous is disabled at index 0 and next at the
            // last index. IndexOf returns -1 for an employee not in the list, which disables
            // previous.
            ButtonPrev.isEnabled = _employees.IndexOf(_selectedEmployee) > 0;
            ButtonNext.isEnabled = _employees.IndexOf(_selectedEmployee) < _employees.Count - 1;

            if (this.OnEmployeeSelectedInvoker != null)
            {
                this.OnEmployeeSelectedInvoker(this, EventArgs.Empty);
            }
        }

        public void OnNextClicked()
        {
            // This relies on the next button being disabled at the last entry, since index + 1
            // past the end throws. The BubblingAction component must be on the same GameObject.
            int index = _employees.IndexOf(_selectedEmployee);
            this.SelectEmployee(_employees[index + 1]);

            this.GetComponent<BubblingAction>().TriggerAction();
        }

        public void OnPrevClicked()
        {
            // This relies on the previous button being disabled at index 0, since index - 1 would
            // be -1 and throw.
            int index = _employees.IndexOf(_selectedEmployee);
            this.SelectEmployee(_employees[index - 1]);

            this.GetComponent<BubblingAction>().TriggerAction();
        }

        private int SortByDuration(IEmployee a, IEmployee b)
        {
            // Sorts in ascending order of DurationSeconds.
            return a.DurationSeconds.CompareTo(b.DurationSeconds);
        }

        private void EnableEmployeeSelection()
        {
            ButtonNext.gameObject.SetActive(true);
            ButtonPrev.gameObject.SetActive(true);

            ButtonPrev.isEnabled = _employees.IndexOf(_selectedEmployee) > 0;
            ButtonNext.isEnabled = _employees.IndexOf(_selectedEmployee) < _employees.Count - 1;
        }

        private void DisableEmployeeSelection()
        {
            ButtonNext.gameObject.SetActive(false);
            ButtonPrev.gameObject.SetActive(false);
        }

        public bool Selected
        {
            // Write-only; it forwards to the toggle and keeps no state of its own.
            set { SelectedToggle.value = value; }
        }
    }
}
