using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Achievements
{
	/// <summary>
	/// The achievements and the level the player reached in each.
	/// </summary>
	public interface IAchievementManager
	{
		IEnumerable<VOAchievement> Achievements { get; }

		int GetLevel(int achievementId);
	}
}
