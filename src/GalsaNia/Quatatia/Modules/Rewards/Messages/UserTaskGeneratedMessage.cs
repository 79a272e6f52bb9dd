/*
 * Bus message carrying the user task that RewardManager publishes when a UserTask reward is
 * granted.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Tasks;

namespace GalsaNia.Quatatia.Modules.Rewards.Messages
{
public class UserTaskGeneratedMessage : MessageBase
  {
    public UserTaskGeneratedMessage(object sender, VOUserMiniTask task) : base(sender)
    {
      Task = task;
    }

    public VOUserMiniTask Task { get; set; }
  }
}
