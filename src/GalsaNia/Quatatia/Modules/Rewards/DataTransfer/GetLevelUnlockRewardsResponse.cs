using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.Rewards.DataTransfer
{
	/// <summary>
	/// Reply of user.getLevelUnlockRewards: the cards and reward rows the next level unlocks.
	/// </summary>
	public class GetLevelUnlockRewardsResponse : ILevelUnlockRewards
	{
		public int OldLevel { get; set; }

		public int NewLevel { get; set; }

		public List<VOCard> Cards { get; set; }

		public List<LevelupRewardData> Rewards { get; set; }
	}
}
