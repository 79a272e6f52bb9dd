namespace GalsaNia.Quatatia.Modules.Achievements
{
	/// <summary>
	/// An achievement of the catalog (Achievements."getAchievements"): its levels are reached when
	/// the statistic counter Stat rises to each of Targets (ascending).
	/// </summary>
	public class VOAchievement
	{
		public int Id { get; set; }

		public string Stat { get; set; }

		public float[] Targets { get; set; }
	}
}
