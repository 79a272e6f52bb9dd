/*
 * Shows the backend level-up popup: ProcessData fills the labels of its LevelUpAnimatedConfig and
 * passes the cards and merged rewards to its Init, OnAnimFinished plays a one-off firework
 * sequence, and Close may queue a treasure chest teaser before cleaning up. The firework flag
 * comes from the notification data and is cleared after its first run, so a later OnAnimFinished
 * call does not fire again. PrepareRewards is virtual, so subclasses can change which rewards are
 * listed.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications;

namespace GalsaNia.Quatatia.Modules.Rewards
{
  public class LevelUpNotification : BackendNotification<LevelUpNotificationData>
  {
    public LevelUpAnimatedConfig Config;
    public GameObject Firework;

    private bool _fireFirework;

    private EffectConfig[] _effects { get; set; }

    /// <summary>
    /// PlayerPrefs key recording that the treasure chest teaser was shown on this device; once it
    /// is set, the teaser is not queued again.
    /// </summary>
    private string PlayerPrefsTreasureChestKey = "zoom_treasure_chest_popup";

    public override void Close()
    {
      // Only a popup that has received data runs the teaser check, the cleanup and the base close.
      if (_data != null)
      {
        var gameConstants = ServiceLocator.Instance.GetService<IGameConstants>();
        //check  if we need to show treasure chest popup
        if (gameConstants.HasConstant("treasure_chest_min_level") && 
          _data.LevelRewards.NewLevel == Mathf.RoundToInt(gameConstants.GetNumber("treasure_chest_min_level")) && 
          !PlayerPrefs.HasKey(PlayerPrefsTreasureChestKey))
        {
          // The teaser is queued only when the new level equals the constant rounded to an
          // integer, for example 9.6 gives level 10, and the key is written before the popup is
          // published.
          PlayerPrefs.SetInt(PlayerPrefsTreasureChestKey, 1);
          ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(TreasureTeaserPopup), new[] { new NotificationButton(Loca.Get(string.Empty) )}, new StandardNotificationData())));
        }
        
        Config.CleanUp();
        base.Close();
      }     
    }

    protected override void ProcessData(LevelUpNotificationData data)
    {
      base.ProcessData(data);
      _fireFirework = data.ShowFireworks;

      Config.TitleLabel.text = Loca.Get("popup_levelup_headline");
      Config.NextLevelLabel.text = Loca.Get("level_up_popup_new_level_title") + ": " + data.LevelRewards.NewLevel;
      Config.ContentLabel.text = Loca.Get("level_up_popup_new_cards_msg");
      Config.RewardsLabel.text = Loca.Get("level_up_popup_gratification");

      var allCards = _data.LevelRewards.Cards.Cast<ICard>();
      // Gives Init an array instead of the lazy Cast sequence.
      var enumerable = allCards as ICard[] ?? allCards.ToArray();
      
      Config.Init(enumerable, PrepareRewards(_data));
    }

    /// <summary>
    /// Backend rewards come first, and then Money and Premium each add an IntReward only when
    /// positive; for example, Money 500 and Premium 0 add a single money entry.
    /// </summary>
    protected virtual IEnumerable<VOReward> PrepareRewards(LevelUpNotificationData data)
    {
      var rewards = new List<VOReward>();
      rewards.AddRange(data.LevelRewards.Rewards);

      if (data.LevelRewards.Money > 0)
      {
        rewards.Add(
          new IntReward
          {
            Type = RewardType.Money,
            Value = data.LevelRewards.Money
          });
      }
      
      if (data.LevelRewards.Premium > 0)
      {
        rewards.Add(
          new IntReward
          {
            Type = RewardType.Premium,
            Value = data.LevelRewards.Premium
          });
      }
      return rewards;
    }

    public override void OnAnimFinished()
    {
      base.OnAnimFinished();
      if (_fireFirework)
      {
        PrepareFirework();
        StartCoroutine(StartFirework());
        _fireFirework = false;
      }
    }

    void PrepareFirework()
    {
      var colors = new[]
      {
        new Color(1.0f, 236f/(float)255, 133f/(float)255, 1.0f), 
        new Color(152f/(float)255, 131f/(float)255, 168f/(float)255, 1.0f),
        new Color(250f/(float)255, 208f/(float)255, 160f/(float)255, 1.0f),
        new Color(222f/(float)255, 140f/(float)255, 143f/(float)255, 1.0f),
        new Color(176f/(float)255, 215f/(float)255, 232f/(float)255, 1.0f)
      };

      // Nine bursts, each at a random point inside one quadrant of the -1..1 square: a -1..0 range
      // gives a negative coordinate and 0..1 a positive one, so the first entry gets a negative x
      // and y.
      _effects = new[]
      {
        new EffectConfig { EffectColor =  colors[Random.Range(0, colors.Length - 1)], Position = new Vector2(Random.Range(-1f, 0f), Random.Range(-1f, 0f))},
        new EffectConfig { EffectColor =  colors[Random.Range(0, colors.Length - 1)], Position = new Vector2(Random.Range(-0f, 1f), Random.Range(-0f, 1f))},
        new EffectConfig { EffectColor =  colors[Random.Range(0, colors.Length - 1)], Position = new Vector2(Random.Range(-1f, 0f), Random.Range(-0f, 1f))},
        new EffectConfig { EffectColor =  colors[Random.Range(0, colors.Length - 1)], Position = new Vector2(Random.Range(-0f, 1f), Random.Range(-1f, 0f))},
        new EffectConfig { EffectColor =  colors[Random.Range(0, colors.Length - 1)], Position = new Vector2(Random.Range(-0f, 1f), Random.Range(-0f, 1f))},
        new EffectConfig { EffectColor =  colors[Random.Range(0, colors.Length - 1)], Position = new Vector2(Random.Range(-1f, 0f), Random.Range(-0f, 1f))},
        new EffectConfig { EffectColor =  colors[Random.Range(0, colors.Length - 1)], Position = new Vector2(Random.Range(-1f, 0f), Random.Range(-1f, 0f))},
        new EffectConfig { EffectColor =  colors[Random.Range(0, colors.Length - 1)], Position = new Vector2(Random.Range(-0f, 1f), Random.Range(-0f, 1f))},
        new EffectConfig { EffectColor =  colors[Random.Range(0, colors.Length - 1)], Position = new Vector2(Random.Range(-1f, 0f), Random.Range(-0f, 1f))},
      };
    }

    private IEnumerator StartFirework()
    {
      // Each burst waits 0.4 seconds before it appears, so the first shows 0.4 seconds after the
      // animation ends and all nine take 3.6 seconds.
      foreach (var effect in _effects)
      {
        yield return new WaitForSeconds(0.4f);
        ShowFirework(effect);
      }
    }

    private void ShowFirework(EffectConfig c)
    {
      var fireworkGO = NGUITools.AddChild(gameObject, Firework);

      // Position is nullable; without one, the firework stays where AddChild placed it.
      if (c.Position != null)
      {
        fireworkGO.transform.position = new Vector3(c.Position.Value.x, c.Position.Value.y);
      }

      var ps = fireworkGO.GetComponent<ParticleSystem>();

      // With no color, the prefab keeps its own particle colors.
      if (c.EffectColor == null)
      {
        return;
      }

      ps.startColor = c.EffectColor.Value;

      // Child particle systems get the same start color so the whole burst matches.
      var comps = fireworkGO.GetComponentsInChildren<ParticleSystem>();
      foreach (var p in comps)
      {
        p.startColor = c.EffectColor.Value;
      }
    }
  }
}
