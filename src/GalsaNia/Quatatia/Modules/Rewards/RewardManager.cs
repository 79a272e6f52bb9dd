/*
 * Central reward service: the constructor registers a level-up notification builder and subscribes
 * to user service and bus events. Rewards from level-ups, reward messages or raw JSON all go
 * through GrantRewards, which passes cards, boosters, stored money and user tasks to their
 * managers or to the bus and then refreshes the balance. Level unlock rewards are fetched from the
 * server or reused while the user's level stays the same, and a pending preview request becomes a
 * popup the next time they are published.
 */
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using static GalsaNia.Core.WebServices.RemoteServices;
using GalsaNia.Quatatia.Modules.Booster;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.Modules.Rewards.DataTransfer;
using GalsaNia.Quatatia.Modules.Rewards.Messages;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Core.WebServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.User.Messages;
using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Rewards
{
  public class RewardManager : IRewardManager
  {
    /// <summary>
    /// Backend notification type that the level-up builder is registered for.
    /// </summary>
    public const int EN_NOTIFICATION_TYPE_LEVELUP = 131;

    private readonly IBoosterManager _booster;
    private readonly ICardManager _cardManager;
    private readonly IMessageBus _messageBus;
    private readonly IUserLevelProvider _userLevel;
    private readonly UserService _userService;

    private ILevelUnlockRewards _levelUnlockRewards;
    private ISettingsManager _settings;
    /// <summary>
    /// Set by ShowLevelUpPreview and cleared by the next publish, which is when the preview popup
    /// appears; a failed request only logs and leaves it set.
    /// </summary>
    private bool _showLevelUpPreview;

    public RewardManager(UserService userService, IMessageBus messageBus, ICardManager cardManager, IUserLevelProvider userLevel, IBackendNotificationManager notifications, ISettingsManager settings, IBoosterManager booster)
    {
      _messageBus = messageBus;
      _cardManager = cardManager;
      _userLevel = userLevel;
      _userService = userService;
      _settings = settings;
      _booster = booster;

      notifications.AddNotificationHandler(EN_NOTIFICATION_TYPE_LEVELUP, buildLevelUpNotification);

      _userService.getLevelUnlockRewards.OnComplete += getLevelUnlockRewards_OnComplete;
      _userService.getLevelUnlockRewards.OnError += onError;
      _messageBus.Subscribe<LevelUp>(OnLevelUp);
      _messageBus.Subscribe<RewardsReceivedMessage>(OnRewardsReceived);
    }

    /// <summary>
    /// Reuses the cached rewards while their OldLevel still equals the user's level; before any
    /// load, or after a level change, a server request runs and its completion handler publishes.
    /// </summary>
    public void GetLevelUnlockRewards()
    {
      if (_levelUnlockRewards != null && _levelUnlockRewards.OldLevel == _userLevel.Level.Level)
      {
        PublishLevelUnlockRewards();
      }
      else
      {
        _userService.GetLevelUnlockRewards();
      }
    }

    public void ShowLevelUpPreview()
    {
      _showLevelUpPreview = true;
      GetLevelUnlockRewards();
    }

    /// <summary>
    /// The rewards are always announced; the preview popup is published only when a preview was
    /// requested, and the flag is cleared first so it shows once.
    /// </summary>
    private void PublishLevelUnlockRewards()
    {
      _messageBus.Publish(new LevelUnlockRewardsChanged(this, _levelUnlockRewards));

      if (_showLevelUpPreview)
      {
        _showLevelUpPreview = false;
        _messageBus.Publish(new ShowPopupMessage(this, typeof(LevelUpPreviewNotification), new[]
                                                              {
                                                                new NotificationButton(Loca.Get("close_button"))
                                                              }, new LevelUpPreviewNotificationData()
                                                              {
                                                                Title = Loca.Get("level_up_preview_headline"),
                                                                PreviewRewards = _levelUnlockRewards,
                                                                LevelInfo = _userLevel.Level
                                                              }));
      }
    }

    public void GrantRewardsFromJson(JToken rewardJson)
    {
      var moneyAdd = 0;
      var premiumAdd = 0;

      // Gains are parsed with int.Parse, so a non-integer value throws, and any nonzero gain
      // triggers a balance refresh.
      if (rewardJson["balance_gain"] != null)
      {
        moneyAdd = int.Parse(rewardJson["balance_gain"].ToString());
      }

      if (rewardJson["balance_premium_gain"] != null)
      {
        premiumAdd = int.Parse(rewardJson["balance_premium_gain"].ToString());
      }

      if (moneyAdd != 0 || premiumAdd != 0)
      {
        ServiceLocator.Instance.GetService<IBalanceProvider>().RefreshBalance();
      }

      if (rewardJson["rewards"] != null)
      {
        var rewardArray = rewardJson["rewards"].ToArray();
        var rewardArr = new List<VOReward>();
        for (int i = 0; i < rewardArray.Length; i++)
        {
          // Only card and booster entries are converted and other types are skipped, so
          // [{type:card,value:12,amount:2},{type:coins}] yields a single CardAmountReward.
          switch (rewardArray[i]["type"].ToString())
          {
            case "card":

              rewardArr.Add(new CardAmountReward()
              {
                Type = RewardType.Card,
                Amount = int.Parse(rewardArray[i]["amount"].ToString()),
                Value = int.Parse(rewardArray[i]["value"].ToString())
              });
              break;

            case "booster":

              rewardArr.Add(new IntReward()
              {
                Type = RewardType.Booster,
                Value = int.Parse(rewardArray[i]["value"].ToString())
              });
              break;              
          }
        }
        // Rewards are granted only when a rewards array is present, so JSON with only balance
        // gains refreshes just the balance.
        GrantRewards(rewardArr);
      }
    }

    /// <summary>
    /// Checks the runtime type first and then Type: a CardReward adds its card directly, other Card
    /// rewards must be CardAmountReward and add the card looked up by Value with Amount, Booster
    /// only refreshes the booster count, StoredMoney and UserTask are republished on the bus, and
    /// Money or Premium get no action here. The payment balance is refreshed afterwards, even for
    /// an empty list.
    /// </summary>
    private void GrantRewards(IEnumerable<VOReward> rewards)
    {
      foreach (var reward in rewards)
      {
        if (reward is CardReward)
        {
          CardReward cardReward = (CardReward)reward;
          Logger.Log("[User]Grant Card Reward: " + cardReward.Value);
          _cardManager.AddCard(cardReward.Value);
        }
        else if (reward.Type == RewardType.Card)
        {
          CardAmountReward cardReward = (CardAmountReward)reward;
          _cardManager.AddCard(_cardManager.GetCard(cardReward.Value), cardReward.Amount);
        }
        else if (reward.Type == RewardType.Booster)
        {
          _booster.GetBoosterCount();
        }
        else if (reward.Type == RewardType.StoredMoney)
        {
          _messageBus.Publish(new ParkMoneyAddedMessage(this, ((IntReward)reward).Value));
        }
        else if (reward.Type == RewardType.UserTask)
        {
          var userTask = (UserTaskReward)reward;
          _messageBus.Publish(new UserTaskGeneratedMessage(this, userTask.Value));
        }  
      }
      
      ServiceLocator.Instance.GetService<IPaymentManager>().RefreshBalance();
    }

    private void onError(WebError error)
    {
      Logger.Log(error);
    }

    private void OnLevelUp(LevelUp levelUp)
    {
      GrantRewards(levelUp.Rewards);
    }

    private void OnRewardsReceived(RewardsReceivedMessage rewardsReceived)
    {
      GrantRewards(rewardsReceived.Rewards);
    }

    /// <summary>
    /// Caches the response for GetLevelUnlockRewards and replaces each card with the card manager's
    /// card for the same Id, cast to VOCard, before publishing.
    /// </summary>
    private void getLevelUnlockRewards_OnComplete(GetLevelUnlockRewardsResponse response)
    {
      _levelUnlockRewards = response;
      var upgradedCardsData = new List<VOCard>();
      foreach (ICard card in _levelUnlockRewards.Cards)
      {
        upgradedCardsData.Add((VOCard)_cardManager.GetCard(card.Id));
      }
      _levelUnlockRewards.Cards = upgradedCardsData;
      PublishLevelUnlockRewards();
    }

    /// <summary>
    /// Turns a level-up backend notification into a LevelUpNotification config: it parses the
    /// result parameter, replaces its cards with the card manager's cards by Id, and always turns
    /// fireworks on.
    /// </summary>
    private NotificationConfig buildLevelUpNotification(VOBackendNotification notification)
    {
      var levelInfo = RemoteServices.Converter.DeserializeObject<LevelUpInfo>(notification.Params["result"].ToString(Formatting.None));
      var upgradedCardsData = new List<VOCard>();
      foreach (ICard card in levelInfo.Cards)
      {
        upgradedCardsData.Add((VOCard)_cardManager.GetCard(card.Id));
      }

      levelInfo.Cards = upgradedCardsData;

      // Tracking errors are swallowed so they cannot stop the popup from being built.
      try
      {
        MobileAppTrackingManager.TrackEvent(MobileAppTrackingManager.Events.LevelUp, levelInfo.NewLevel);
      }
      catch (System.Exception) { }

      var notificationLocation = typeof(LevelUpNotification);

      return new NotificationConfig(notificationLocation,
                                    new[] { new NotificationButton("OK") },
                                    new LevelUpNotificationData
                                    {
                                      LevelRewards = levelInfo,
                                      Id = notification.Id,
                                      Priority = PopupPriority.PRIORITY_LEVELUP,
                                      ShowFireworks = true
                                    });
    }
  }
}
