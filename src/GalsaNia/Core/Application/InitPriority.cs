namespace GalsaNia.Core.Application
{
	/// <summary>
	/// The initialisation phases, in the order IInitializer.InitializeAll runs them. Several names
	/// share a phase.
	/// </summary>
	public enum InitPriority
	{
		System = 0,
		High = 1,
		HIGH = High,
		DataProvider = 2,
		Medium = 3,
		MEDIUM = Medium,
		FOUR = 4,
		AssetProvider = 5,
		Information = 6,
		Game = 7,
		Default = 8,
		Independent = 9,
		NEUTRAL = 10,
		TIMESHIFTED = 11,
		BLACK_FRIDAY_MANAGER = 12
	}
}
