/*
 * Shows a preview of the next level's unlocks in the LevelUpConfig layout, using data that
 * RewardManager publishes; unlike the level-up popup, it has no fireworks, no teaser and no
 * premium entries.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Rewards
{
  public class LevelUpPreviewNotification : AbstractNotification<LevelUpPreviewNotificationData>
  {
    public LevelUpConfig Config;

    public override void Close()
    {
      if (_data != null)
      {
        Config.CleanUp();
        base.Close();
      }
    }

    protected override void ProcessData(LevelUpPreviewNotificationData data)
    {
      Config.TitleLabel.text = data.Title;
      Config.ContentLabel.text = data.Content;
      // Needed XP is NextLevelXp minus Xp, so 2000 minus 1200 gives 800; the arguments are passed
      // as pairs of placeholder name and value.
      Config.NextLevelLabel.text = Loca.Get("level_up_preview_title", "current_level", data.LevelInfo.Level.ToString(), "current_xp", StringUtils.FormatNumber(data.LevelInfo.Xp), "new_level", data.PreviewRewards.NewLevel.ToString(), "needed_xp", StringUtils.FormatNumber(data.LevelInfo.NextLevelXp - data.LevelInfo.Xp));
      Config.ContentLabel.text = Loca.Get("level_up_preview_new_cards_msg");
      Config.RewardsLabel.text = Loca.Get("level_up_preview_gratification");
      Config.Init(data.PreviewRewards.Cards.Cast<ICard>(), PrepareRewards(data));
    }

    /// <summary>
    /// Flattens each level entry: first its parsed rewards, if its Reward string was set, then an
    /// IntReward for its Money when that is positive.
    /// </summary>
    protected virtual IEnumerable<VOReward> PrepareRewards(LevelUpPreviewNotificationData data)
    {
      var rewards = new List<VOReward>();

      foreach (LevelupRewardData previewData in data.PreviewRewards.Rewards)
      {
        if (previewData.Rewards != null)
        {
          rewards.AddRange(previewData.Rewards);
        }
        
        if (previewData.Money > 0)
        {
          rewards.Add(
            new IntReward
            {
              Type = RewardType.Money,
              Value = previewData.Money
            });
        }
      }

      return rewards;
    }
  }
}
