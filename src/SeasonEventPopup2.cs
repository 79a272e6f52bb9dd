/*
 * Variant of the season popup. It reads progress from the SeasonEventManager's current event
 * rather than from the notification and sorts rewards by target. The bar is split into equal
 * segments per reward, and reward markers are spawned from a prefab at matching heights. The popup
 * also shows how many parts of the event's reward card are owned. CalculateProgressBarValue writes
 * glowRewardId, which SetupRewards reads, so the bar must be computed before the markers are
 * built. Any exception during setup closes the popup.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class SeasonEventPopup2 : SeasonEventPopup
{
    public Transform RewardPrefab;
    public UIProgressBar CardPartsProgressBar;
    public UILabel CardPartsLabel;

    public Transform RewardParent;
    public CardViewModel RewardPreview;

    private List<SeasonEventReward> rewards;
    /// <summary>
    /// Index of the highest reward already reached, or -1 for none. Only that marker gets the glow.
    /// </summary>
    private int glowRewardId;

    protected override void ProcessData(SeasonEventNotificationData data)
    {
        try
        {
            notificationData = data;
            // Overwrites the notification's progress with the manager's current event value.
            notificationData.CurrencyProgress = ServiceLocator.Instance.GetService<SeasonEventManager>().GetEvent.Progress;
            // Sorts in place by ascending target. Both the bar calculation and marker placement
            // assume this order.
            notificationData.Rewards.Sort(SortbyValue);
            endDate = DateTime.Now.AddSeconds(data.EndTimeDelta);

            TitleLabel.text = Loca.Get(notificationData.Title);
            TextLabel1.text = Loca.Get(notificationData.TextString1);

            RemainingTimeLabel.text = DateUtils.FormatDeltaDaysString(notificationData.EndTimeDelta);

            StartCoroutine(LoadUpperLeftDeco());
            StartCoroutine(LoadLowerLeftDeco());
            StartCoroutine(LoadLowerRightDeco());

            // Must run before SetupRewards so that glowRewardId is current.
            ProgressBar.value = CalculateProgressBarValue();
            SetupRewards();

            var rewardCard = ServiceLocator.Instance.GetService<ICardManager>().GetCard(notificationData.Event.RewardCardId);
            RewardPreview.Card = rewardCard;
            // Fraction of the card's parts owned. For example, 3 of 10 gives 0.3.
            CardPartsProgressBar.value = Mathf.Clamp01((float) rewardCard.Count / (float) rewardCard.parts.Value);
            CardPartsLabel.text = rewardCard.Count + " / " + rewardCard.parts;
        }
        catch (Exception)
        {

            OnClose();
        }

    }

    private static int SortbyValue(VOSeasonEventReward a, VOSeasonEventReward b)
    {
        return a.Target.CompareTo(b.Target);
    }

    public override void OpenShop()
    {
        OnClose();
        var action = new ShopWindowAction
        {
            Filter = new CardFilter(CardType.Landmark, 32),
        };
        var message = new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action, true);
        ServiceLocator.Instance.GetService<IMessageBus>().Publish(message);
    }

    /// <summary>
    /// Splits the bar into Count + 1 equal segments. Each reached reward adds a full segment, and
    /// the first unreached one adds a proportional part. Example: targets 100, 300 and 600 give a
    /// segment of 0.25. Progress 200 gives 0.25 + 0.25 × (100/200) = 0.375, with glowRewardId 0.
    /// </summary>
    protected override float CalculateProgressBarValue()
    {
        glowRewardId = -1;

        var value = 0f;

        var segmentSize = 1f/(float)(notificationData.Rewards.Count+1);

        for (var i = 0; i < notificationData.Rewards.Count; i++)
        {
            if (notificationData.CurrencyProgress >= notificationData.Rewards[i].Target)
            {
                value += segmentSize;

                glowRewardId = i;
            }
            else
            {
                var prevRewardTarget = i > 0 ? notificationData.Rewards[i - 1].Target : 0;
                value += segmentSize * ((notificationData.CurrencyProgress - prevRewardTarget) / (float)(notificationData.Rewards[i].Target - prevRewardTarget));
            
                break;
            }
        }

        // The last segment only fills once every target is reached. With all three example targets
        // reached the sum would be 0.75, so it is forced to 1. An empty reward list throws here.
        if (notificationData.CurrencyProgress >= notificationData.Rewards[notificationData.Rewards.Count - 1].Target)
        {
            value = 1f;
        }

        return Mathf.Clamp01(value);
    }

    /// <summary>
    /// Destroys markers from an earlier call first, so repeated setups don't stack duplicates.
    /// </summary>
    protected override void SetupRewards()
    {
        if (rewards == null)
        {
            rewards = new List<SeasonEventReward>();
        }

        for (var i = 0; i < rewards.Count; i++)
        {
            Destroy(rewards[i].gameObject);
        }
        rewards.Clear();

        for (var i = 0; i < notificationData.Rewards.Count; i++)
        {
            // Spaces markers to match the bar segments over a height of 740. With three rewards
            // they sit at 185, 370 and 555.
            var offset = 740f / (notificationData.Rewards.Count + 1) * (i + 1);

            var rewardObject = Instantiate(RewardPrefab);
            rewardObject.parent = RewardParent;
            rewardObject.localScale = Vector3.one;
            rewardObject.localPosition = new Vector3(0f, offset);

            var reward = rewardObject.GetComponent<SeasonEventReward>();
            rewards.Add(reward);
            rewards[i].Setup(notificationData.Rewards[i], this, glowRewardId == i);
        }
    }

    /// <summary>
    /// Closes this popup, then asks for the reward choice popup with the same notification data and
    /// a single empty button.
    /// </summary>
    public void OnRedeemReward()
    {
        OnClose();

        ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(SeasonEventChooseRewardPopup), new[] {new NotificationButton(string.Empty, null, string.Empty)}, notificationData)));

    }
}
