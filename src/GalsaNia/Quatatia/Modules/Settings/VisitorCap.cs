namespace GalsaNia.Quatatia.Modules.Settings
{
	/// <summary>
	/// The player's visitor cap setting (account settings' VisitorCapLevel): None lets no
	/// visitors in, Medium the lower number, Full the higher one.
	/// </summary>
	public enum VisitorCap
	{
		None,
		Medium,
		Full
	}
}
