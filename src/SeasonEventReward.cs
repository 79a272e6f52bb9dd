/*
 * Renders one reward marker for SeasonEventPopup2. It shows the currency icon, an amount text and
 * the booster or card image, plus an optional glow. Card rewards also get a background, and part
 * cards additionally get a progress bar of owned parts. Setup needs the popup because booster
 * images come from its BoosterImageTextures list.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Rewards;
using GalsaNia.Quatatia.Services;
using UnityEngine;

public class SeasonEventReward : MonoBehaviour
{
    public UITexture CurrencySprite;
    public UI2DSprite RewardSprite;
    public UILabel AmountLabel;

    public Transform GlowTransform;

    public UIProgressBar Progressbar;
    public UILabel ProgressLabel;

    public GameObject Background;
    
    private SeasonEventPopup basePopup;
    
    private VOSeasonEventReward reward;

    public void Setup(VOSeasonEventReward reward, SeasonEventPopup basePopup, bool showGlow)
    {
        this.reward = reward;
        this.basePopup = basePopup;

        SetupInternal();

        GlowTransform.gameObject.SetActive(showGlow);
        // Hidden by default; only card rewards turn the background back on.
        Background.SetActive(false);

        if (reward.Type == RewardType.Card)
        {
            Background.SetActive(true);
            Progressbar.gameObject.SetActive(true);

            var card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(reward.Value);

            // Only part cards have a meaningful parts count; other card types hide the bar.
            if (card.type == CardType.Part)
            {
                Progressbar.value = Mathf.Clamp01((float)card.Count / (float)card.parts.Value);

                ProgressLabel.text = card.Count + " / " + card.parts;
            }
            else
            {
               Progressbar.gameObject.SetActive(false); 
            }

        }
        else
        {
            Progressbar.gameObject.SetActive(false);
        }

        
    }

    private void SetupInternal()
    {
        CurrencySprite.mainTexture = ServiceLocator.Instance.GetService<SeasonEventManager>().CurrencySprite;

        // Reward types other than Booster and Card leave the label and sprite as they were.
        switch (reward.Type)
        {
            case RewardType.Booster:
                AmountLabel.text = reward.Target.ToString();
                // Booster Value is 1-based, so Value 1 picks the first image.
                RewardSprite.sprite2D = basePopup.BoosterImageTextures[reward.Value-1];
                break;
            case RewardType.Card:
                // Localized template with [value] replaced by the target amount.
                AmountLabel.text = Loca.Get("repeat_event_reward_part").Replace("[value]", reward.Target.ToString());

                var card = ServiceLocator.Instance.GetService<ICardManager>().GetCard(reward.Value);
                var sprite = CardUtils.GetCardImageSprite(card);
                RewardSprite.sprite2D = sprite.Sprite;
                break;
        }
    }
}
