/*
 * Payload for LevelUpNotification: the parsed level-up result and a fireworks switch, with
 * ShowWhenWindowOpen always true.
 */
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Rewards
{
  public class LevelUpNotificationData : BackendNotificationData
  {
    public LevelUpInfo LevelRewards { get; set; }
    public bool ShowFireworks { get; set; }
  	public override bool ShowWhenWindowOpen
  	{
  		get { return true; }
  	}
  }
}
