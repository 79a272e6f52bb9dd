/*
 * String constants for the employee types; the view model rewrites these same values into tooltip
 * keys.
 */
namespace GalsaNia.Quatatia.Modules.Employees
{
    public class EmployeeTypes
    {
        public const string TYPE_KEEPER = "care";

        public const string TYPE_DUSTMAN = "trash";

        public const string TYPE_GARDENER = "plant";

        public const string TYPE_CASHIER = "cashier";
    }
}
