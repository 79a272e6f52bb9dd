namespace GalsaNia.Quatatia.Modules.Employees
{
	/// <summary>
	/// How good an employee works (VOEmployee Quality).
	/// </summary>
	public enum EmployeeQuality
	{
		Normal,
		Good,
		Excellent
	}
}
