/*
 * Fills one selectable reward tile in the season reward choice popup: its cost in event currency,
 * its image and its name, by reward type. Setup stores the reward and the owning popup, a click
 * reports the reward back to that popup, and SetAsChoosen toggles the highlight overlay.
 */
using System;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class SeasonEventChooseRewardEntry : MonoBehaviour
{
    public UI2DSprite ImageSprite;
    public UITexture CurrencySprite;
    public UILabel CurrencyLabel;
    public UILabel NameLabel;
    public GameObject ChoosenOverlay;
    public GameObject Background;

    private VOSeasonEventReward reward;
    private SeasonEventChooseRewardPopup basePopup;

    public void Setup(VOSeasonEventReward reward, SeasonEventChooseRewardPopup basePopup, SeasonEventNotificationData notificationData)
    {
        this.reward = reward;
        this.basePopup = basePopup;
        ChoosenOverlay.SetActive(false);

        // The cost label is black when the player's currency progress has reached the target, red
        // otherwise. For example, a target of 100 with progress 80 shows red, and with progress
        // 100 shows black.
        CurrencyLabel.color = reward.Target <= notificationData.CurrencyProgress ? new Color(0f, 0f, 0f) : new Color(1f, 0f, 0f);
        CurrencyLabel.text = reward.Target.ToString();
        CurrencySprite.mainTexture = ServiceLocator.Instance.GetService<SeasonEventManager>().CurrencySprite;

        Background.SetActive(false);

        switch (reward.Type) {
            case RewardType.Booster:
                // Booster values start at 1, so value 1 uses the first entry of the popup's
                // booster image array.
                ImageSprite.sprite2D = basePopup.BoosterImageTextures[reward.Value - 1];
                NameLabel.text = Loca.Get("booster_name").Replace("$quality", Loca.Get("booster_quality_" + reward.Value));
                break;
            case RewardType.Card:
                var card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(reward.Value);
                NameLabel.text = card.Translation;
                var animationFrame = CardUtils.GetCardImageSprite(card);
                ImageSprite.sprite2D = animationFrame.Sprite;
                Background.SetActive(true);

                // Animal cards, and parts that redeem into an animal card, are drawn at 318 by
                // 318; every other card is drawn at 200 by 200.
                if ((card.type == CardType.Part && ServiceLocator.Instance.GetService<ICardManager>().GetCard((int) card.redeemCardId).type == CardType.Animal)
                    ||
                    card.type == CardType.Animal) {
                    ImageSprite.width = 318;
                    ImageSprite.height = 318;
                } else {
                    ImageSprite.width = 200;
                    ImageSprite.height = 200;
                }
                break;
        }
    }

    public void OnClick()
    {
        basePopup.OnChooseReward(reward);
    }

    public void SetAsChoosen(VOSeasonEventReward set)
    {
        // Shows the overlay when the given reward is this tile's reward and hides it otherwise, so
        // calling this on every tile updates the highlight.
        ChoosenOverlay.SetActive(set == reward);
    }
}
