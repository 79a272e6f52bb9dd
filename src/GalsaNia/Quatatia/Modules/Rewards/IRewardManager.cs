using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Rewards
{
	/// <summary>
	/// Grants rewards and gives the rewards of the next level.
	/// </summary>
	public interface IRewardManager
	{
		/// <summary>
		/// Publishes LevelUnlockRewardsChanged with the next level's unlock rewards.
		/// </summary>
		void GetLevelUnlockRewards();

		/// <summary>
		/// Opens the level-up preview popup once the unlock rewards are known.
		/// </summary>
		void ShowLevelUpPreview();

		/// <summary>
		/// Grants the balance gain and the card and booster rewards of a server reply.
		/// </summary>
		void GrantRewardsFromJson(JToken rewardJson);
	}
}
