/*
 * Bus message carrying the level unlock rewards that RewardManager has just loaded or reused from
 * its cache.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Rewards.Messages
{
  public class LevelUnlockRewardsChanged : MessageBase
  {
    public LevelUnlockRewardsChanged(object sender, ILevelUnlockRewards rewards) : base(sender)
    {
      Rewards = rewards;
    }

    public ILevelUnlockRewards Rewards { get; set; }
  }
}
