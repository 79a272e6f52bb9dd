using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.Rewards
{
	/// <summary>
	/// What the next level unlocks: the cards and the reward rows, fetched for OldLevel (the
	/// player's level at the time of the request).
	/// </summary>
	public interface ILevelUnlockRewards
	{
		int OldLevel { get; }

		int NewLevel { get; }

		List<VOCard> Cards { get; set; }

		List<LevelupRewardData> Rewards { get; }
	}
}
