namespace GalsaNia.Quatatia.Modules.Moods
{
	/// <summary>
	/// Mood of a visitor, ordered from worst to best (a higher value is happier).
	/// </summary>
	public enum Happyness
	{
		ANGRY,
		SAD,
		NEUTRAL,
		HAPPY,
		VERY_HAPPY
	}
}
