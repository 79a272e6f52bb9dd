using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Achievements.DataTransfer
{
	/// <summary>
	/// The level the player reached per achievement id (Achievements."getUserAchievements").
	/// </summary>
	public class GetUserAchievementsResponse : Dictionary<int, int>
	{
	}
}
