/*
 * Renders one fixed reward slot in the base popup. It shows a check mark once progress reaches the
 * target, the target amount, the currency icon and the booster or card image. Setup stores its
 * inputs and renders once; nothing updates the slot later.
 */
using System;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Rewards;
using UnityEngine;

public class SeasonEventRewardViewModel : MonoBehaviour
{
    public Transform CheckTransform;

    public UITexture CurrencyIcon;

    public UI2DSprite Icon;

    public UILabel TargetAmountLabel;

    private SeasonEventPopup basePopup;
    private int progress;

    private VOSeasonEventReward reward;

    public void Setup(VOSeasonEventReward reward, int progress, SeasonEventPopup basePopup)
    {
        this.reward = reward;
        this.progress = progress;
        this.basePopup = basePopup;

        SetupInternal();
    }

    private void SetupInternal()
    {
        // Target 300 with progress 300 already shows the check.
        CheckTransform.gameObject.SetActive(reward.Target <= progress);
        TargetAmountLabel.text = reward.Target.ToString();
        CurrencyIcon.mainTexture = ServiceLocator.Instance.GetService<SeasonEventManager>().CurrencySprite;

        switch (reward.Type)
        {
            case RewardType.Booster:
                // Booster Value is 1-based into the popup's image list.
                Icon.sprite2D = basePopup.BoosterImageTextures[reward.Value-1];
                break;
            case RewardType.Card:
                var card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(reward.Value);
                var sprite = CardUtils.GetCardImageSprite(card);
                Icon.sprite2D = sprite.Sprite;
                break;
        }
    }
}
