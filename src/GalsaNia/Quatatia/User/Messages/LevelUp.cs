using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Rewards;

namespace GalsaNia.Quatatia.User.Messages
{
	/// <summary>
	/// Published when granted XP raised the player's level; carries the rewards of the new level.
	/// </summary>
	public class LevelUp : MessageBase
	{
		public LevelUp(object sender, int oldLevel, ILevel newLevel, IEnumerable<VOReward> rewards, IEnumerable<int> newStoryTasks) : base(sender)
		{
			OldLevel = oldLevel;
			NewLevel = newLevel;
			Rewards = rewards ?? new VOReward[0];
			NewStoryTasks = newStoryTasks ?? new int[0];
		}

		public int OldLevel { get; private set; }

		public ILevel NewLevel { get; private set; }

		public IEnumerable<VOReward> Rewards { get; private set; }

		public IEnumerable<int> NewStoryTasks { get; private set; }
	}
}
