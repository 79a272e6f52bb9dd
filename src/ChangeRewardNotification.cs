/*
 * Popup that lets the player swap a breeding task's reward for one of up to four part cards and
 * pay for the change. ProcessData takes the task, seeds the selected card id from the task's
 * SuccessCardId and shows the price for the task's difficulty. Every Setup call, from ProcessData
 * or from a reward click, starts a coroutine on Bootstrap that draws the reward cards and
 * highlights the one whose id matches the selection. Confirming hands the selected id to
 * BreedingTaskManager.OnChangeReward and closes the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json;
using UnityEngine;

public class ChangeRewardNotification : AbstractNotification<ChangeRewardNotificationData>
{
    /// <summary>
    /// Target length in pixels for the longer side of each reward image after pixel-perfect sizing.
    /// </summary>
    private const int SpriteSize = 110;

    public Color ChoosenRewardColor;
    public Color DefaultColor;
    public UISprite PriceCurrency;
    public UILabel PriceLabel;
    public List<UISprite> RewardBackgrounds;
    public List<UIButton> RewardButtons;
    public List<Transform> RewardCheckIcons;
    public List<UI2DSprite> RewardImages;
    public List<UILabel> RewardPiecesLabels;
    private ICardManager cardManager;

    /// <summary>
    /// Id of the currently highlighted reward card; it starts as the task's SuccessCardId, or 0
    /// when that is null, and ChooseReward replaces it.
    /// </summary>
    private int successCardId;

    private VOBreedingTask task;

    /// <summary>
    /// Generic notification buttons are ignored; the popup works through its own reward and okay
    /// buttons.
    /// </summary>
    public override void AddButtons(IEnumerable<NotificationButton> buttons)
    {
    }

    /// <summary>
    /// Runs the close callback first, then closes the popup directly without playing the close
    /// animation.
    /// </summary>
    public override void CloseInstant()
    {
        if (this._onClose != null)
        {
            this._onClose(this);
        }

        Manager.CloseCurrentPopup();
    }

    /// <summary>
    /// The four reward button handlers map to indices 0 to 3 of the task's Rewards list.
    /// </summary>
    public void OnClick1()
    {
        this.ChooseReward(0);
    }

    public void OnClick2()
    {
        this.ChooseReward(1);
    }

    public void OnClick3()
    {
        this.ChooseReward(2);
    }

    public void OnClick4()
    {
        this.ChooseReward(3);
    }

    /// <summary>
    /// Sends whichever card is highlighted at the moment of the click, so the task's initial card
    /// is sent if no reward was clicked.
    /// </summary>
    public void OnClickOkay()
    {
        ServiceLocator.Instance.GetService<BreedingTaskManager>()
                      .OnChangeReward(this.successCardId);
        this.Close();
    }

    protected override void AddButton(NotificationButton buttonInfo)
    {
    }

    /// <summary>
    /// Plays the attached UIPlayAnimation in reverse and marks _closing instead of closing right
    /// away; without the component the popup closes at once.
    /// </summary>
    protected override void InternalClose()
    {
        UIPlayAnimation anim = this.GetComponent<UIPlayAnimation>();

        if (anim != null)
        {
            this._closing = true;
            anim.Play(false);
        }
        else
        {
            Manager.CloseCurrentPopup();
        }
    }

    protected override void OnCloseMessage(CloseCurrentPopupMessage msg)
    {
        Manager.CloseCurrentPopup();
    }

    protected override void ProcessData([NotNull] ChangeRewardNotificationData data)
    {
        this.cardManager = ServiceLocator.Instance.GetService<ICardManager>();
        this.task = data.Task;
        this.successCardId = this.task.SuccessCardId ?? 0;
        IPrice nextSkipPrice;

        // Difficulty 1, 2 and 3 select the easy, medium and hard change price from the payment
        // manager; any other value shows a price of 0 in premium currency.
        switch (this.task.Difficulty)
        {
            case 1:
                nextSkipPrice = ServiceLocator.Instance.GetService<IPaymentManager>().GetBuyOption("change_breeding_task_reward_easy");
                break;
            case 2:
                nextSkipPrice = ServiceLocator.Instance.GetService<IPaymentManager>().GetBuyOption("change_breeding_task_reward_medium");
                break;
            case 3:
                nextSkipPrice = ServiceLocator.Instance.GetService<IPaymentManager>().GetBuyOption("change_breeding_task_reward_hard");
                break;

            default:
                nextSkipPrice = new SimplePrice(0, Currency.Premium);
                break;
        }

        this.PriceLabel.text     = nextSkipPrice.Price.ToString();
        // Premium prices show the diamond icon, every other currency the money icon.
        this.PriceCurrency.spriteName = nextSkipPrice.Currency == Currency.Premium ? "icon_diamond" : "icon_money";

        this.Setup();
    }

    /// <summary>
    /// Resolves the reward name at index to its part card and makes that card's id the selection,
    /// then redraws so the check icon and colours move to it.
    /// </summary>
    private void ChooseReward(int index)
    {
        ICard card = this.cardManager.GetCardByNameAndType(this.task.Rewards[index], CardType.Part);

        this.successCardId = ((ITradable)card).Id;

        this.Setup();
    }

    private void Setup()
    {
        Bootstrap.Instance.StartCoroutine(this.SetCardImage(this.task));
    }

    /// <summary>
    /// Polls up to 50 times, 2 seconds apart, until at least one reward card has a loaded sprite.
    /// Each pass also refreshes piece counts and the selection highlight, so a click during loading
    /// shows up on the next pass. Rewards beyond the number of image slots, and names with no part
    /// card, are skipped.
    /// </summary>
    private IEnumerator SetCardImage(VOBreedingTask task)
    {
        bool      imageLoaded      = false;
        int       failbackCounter = 0;
        ICardManager cardManager = ServiceLocator.Instance.GetService<ICardManager>();
        while (!imageLoaded && failbackCounter < 50)
        {
            failbackCounter++;
            for (int i = 0; i < task.Rewards.Count; i++)
            {
                if (i >= this.RewardImages.Count)
                {
                    continue;
                }

                ICard card = cardManager.GetCardByNameAndType(task.Rewards[i], CardType.Part);

                if (card == null)
                {
                    continue;
                }

                var animationFrame = card.GetCardImageSprite();
                if (animationFrame != null)
                {
                    // Each image gets its own copy of the base material, created once, so
                    // per-image colour changes leave the shared material alone; its _Color starts
                    // at all zeros until a sprite arrives.
                    if (this.RewardImages[i].material == null)
                    {
                        this.RewardImages[i]
                            .material = Instantiate(BreedingTaskWindow.Instance.rewardBaseMat);
                        this.RewardImages[i]
                            .material.SetColor("_Color", new Color(0, 0, 0, 0));
                    }

                    this.RewardImages[i]
                        .keepAspectRatio = UIWidget.AspectRatioSource.Free;
                    if (animationFrame.Sprite != null)
                    {
                        imageLoaded = true;
                        this.RewardImages[i]
                            .sprite2D = animationFrame.Sprite;
                        // Difficulty is 1-based, so difficulty 1 picks SpriteColors[0] and
                        // difficulty 3 picks SpriteColors[2].
                        this.RewardImages[i]
                            .material.SetColor("_Color",
                                               BreedingTaskWindow.Instance.SpriteColors[task.Difficulty - 1]);
                    }
                    this.RewardImages[i]
                        .MakePixelPerfect();
                    // After pixel-perfect sizing, the longer side is set to SpriteSize: a 220 by
                    // 110 image takes the width branch, a 100 by 150 image the height branch, and
                    // equal sides also take the height branch.
                    if (this.RewardImages[i]
                            .width > this.RewardImages[i]
                            .height)
                    {
                        this.RewardImages[i]
                            .keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                        this.RewardImages[i]
                            .width = SpriteSize;
                    }
                    else
                    {
                        this.RewardImages[i]
                            .keepAspectRatio = UIWidget.AspectRatioSource.BasedOnHeight;
                        this.RewardImages[i]
                            .height = SpriteSize;
                    }
                }

                this.RewardPiecesLabels[i]
                    .text = ((ICardInfo)card).parts.ToString();
                // The card whose id equals successCardId gets the check icon and
                // ChoosenRewardColor on both its background and its button; every other card gets
                // DefaultColor.
                this.RewardCheckIcons[i]
                    .gameObject.SetActive(((ITradable)card).Id == this.successCardId);
                this.RewardBackgrounds[i]
                    .color = ((ITradable)card).Id == this.successCardId
                    ? this.ChoosenRewardColor
                    : this.DefaultColor;
                this.RewardButtons[i]
                    .defaultColor = ((ITradable)card).Id == this.successCardId
                    ? this.ChoosenRewardColor
                    : this.DefaultColor;
            }

            yield return new WaitForSeconds(2f);
        }
        yield return 0;
    }
}

/// <summary>
/// Carries the breeding task into ProcessData.
/// </summary>
public class ChangeRewardNotificationData : StandardNotificationData
{
    public VOBreedingTask Task { get; set; }
}

/// <summary>
/// JSON-mapped holder for a Balance value.
/// </summary>
[Serializable]
[JsonObject]
public class ChangeRewardResponse
{
    public Balance Balance { get; set; }
}
