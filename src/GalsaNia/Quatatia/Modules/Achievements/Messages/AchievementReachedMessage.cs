using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Achievements.Messages
{
	/// <summary>
	/// The player reached a new level of an achievement.
	/// </summary>
	public class AchievementReachedMessage : MessageBase
	{
		public AchievementReachedMessage(object sender, VOAchievement achievement, int level) : base(sender)
		{
			Achievement = achievement;
			Level = level;
		}

		public VOAchievement Achievement { get; private set; }

		public int Level { get; private set; }
	}
}
