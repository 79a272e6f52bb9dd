/*
 * Settings for the preview popup; RewardManager sets only Title, PreviewRewards and LevelInfo, so
 * Priority, Delay and ShowInForeignPark keep their defaults, and ShowWhenWindowOpen is always
 * true.
 */
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.User;

namespace GalsaNia.Quatatia.Modules.Rewards
{
  public class LevelUpPreviewNotificationData : INotificationData
  {
    public string Title { get; set; }
    public string Content { get; set; }
    public ILevelUnlockRewards PreviewRewards { get; set; }
    public PopupPriority Priority { get; set; }
    public bool ShowInForeignPark { get; set; }
    public ILevel LevelInfo { get; set; }

    public bool ShowWhenWindowOpen
    {
      get {return true;}
    }

    public int Delay { get; set; }
  }
}
