/*
 * Bus message whose rewards RewardManager grants one by one through GrantRewards.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Rewards.Messages
{
  public class RewardsReceivedMessage : MessageBase
  {
    public RewardsReceivedMessage(object sender, VOReward[] rewards) : base(sender)
    {
      Rewards = rewards;
    }

    public VOReward[] Rewards { get; set; }
  }
}
