/*
 * Bus message announcing an amount of stored park money granted as a reward.
 */
using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Rewards.Messages
{
  public class ParkMoneyAddedMessage : MessageBase
  {
    public ParkMoneyAddedMessage(object sender, int amount) : base(sender)
    {
      Amount = amount;
    }

    public int Amount { get; set; }
  }
}
