/*
 * Displays one reward as a UI slot and animates its appearance. Assigning Reward calls Refresh.
 * Refresh hides the whole object for null, shows the card view on a white background for card
 * rewards or a dark background for all others, then toggles each optional icon and label by the
 * reward's Type and sets the tooltip text. The sections run in order, so the last matching one
 * decides ToolTip.Text. SpawnReward puts both spawn tweens at their start, waits out the delay in
 * a coroutine and plays them forward, while Reset and OnSpawnTweenFinished put them at their end
 * state and stop them.
 */
using System.Collections;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Rewards
{
    public class RewardViewModel : ViewModelBehavior
    {
        private VOReward _reward;
        /// <summary>
        /// Set in registerServices and read by Refresh for card rewards, so services must be
        /// registered before a card reward is assigned.
        /// </summary>
        private ICardManager _cardManager;

        public CardViewModel Card;
        public UISprite BigIconContainer;
        public UISprite MoneyIcon;
        public UISprite GiftIcon;
        public UISprite XpIcon;
        public UISprite PremiumIcon;
        public UILabel MoneyLabel;
        public UILabel XpLabel;
        public UISprite UnknownCardIcon;
        public UILabel PremiumLabel;
        public UISprite DarkBackground;
        public UISprite WhiteBackground;
        public ToolTip ToolTip;

        // animation
        public TweenScale SpawnTweenScale;
        public TweenAlpha SpawnTweenAlpha;
        public ParticleSystem SpawnEffect;

        /// <summary>
        /// Every assignment, even of the same value again, runs a full Refresh.
        /// </summary>
        public VOReward Reward
        {
            get { return _reward; }
            set
            {
                _reward = value;
                Refresh();
            }
        }

        protected override void registerServices()
        {
            base.registerServices();

            _cardManager = _serviceLocator.GetService<ICardManager>();
        }

        public void Reset()
        {
            // Sample(1f, true) sets both tweens to their end values; disabling them keeps them
            // from advancing further.
            SpawnTweenScale.Sample(1f, true);
            SpawnTweenScale.enabled = false;
            SpawnTweenAlpha.Sample(1f, true);
            SpawnTweenAlpha.enabled = false;
        }

        public void SpawnReward(float delay)
        {
            // Factor 0 holds the reward at the tweens' start values for the whole delay; the
            // tweens stay disabled until the coroutine enables them.
            SpawnTweenScale.Sample(0f, false);
            SpawnTweenScale.enabled = false;
            SpawnTweenAlpha.Sample(0f, false);
            SpawnTweenAlpha.enabled = false;

            // The coroutine runs on this behaviour, so deactivating the object before the delay
            // ends stops it and the tweens never play.
            StartCoroutine(DelayedSpawnReward(delay));
        }

        private IEnumerator DelayedSpawnReward(float delay)
        {
            yield return new WaitForSeconds(delay);

            SpawnTweenScale.enabled = true;
            SpawnTweenScale.PlayForward();
            SpawnTweenAlpha.enabled = true;
            SpawnTweenAlpha.PlayForward();
        }

        /// <summary>
        /// Leaves the tweens in the same end state that Reset produces, then fires the spawn
        /// particles.
        /// </summary>
        public void OnSpawnTweenFinished()
        {
            Reset();

            SpawnEffect.Play();
        }

        private void Refresh()
        {
            // A null reward hides the slot and skips every later section, since those sections all
            // read Reward.Type.
            if (Reward == null)
            {
                gameObject.SetActive(false);
                return;
            }
            else
            {
                gameObject.SetActive(true);
            }

            if (Reward is CardReward || Reward is CardAmountReward)
            {
                ICard showingCard;
                // CardReward carries the card object, while CardAmountReward carries only an int
                // that is looked up as a card id, e.g. Value 42 calls GetCard(42).
                if (Reward is CardReward)
                {
                    showingCard = (Reward as CardReward).Value;
                }
                else
                {
                    showingCard = _serviceLocator.GetService<ICardManager>().GetCard((Reward as CardAmountReward).Value);
                }

                // The card view gets the card fetched again from the card manager by Id, not
                // showingCard itself.
                Card.Card = _cardManager.GetCard(showingCard.Id);
                Card.gameObject.SetActive(true);
                WhiteBackground.gameObject.SetActive(true);
                DarkBackground.gameObject.SetActive(false);

                // A looked-up text that still contains "_description" is taken as having no entry,
                // so the tooltip shows only the translated name; otherwise ToolTipBodyKeyword
                // joins name and description.
                string cardDescription = Loca.Get(showingCard.name + "_description");
                ToolTip.Text = showingCard.Translation + (cardDescription.Contains("_description") ? string.Empty : ToolTip.ToolTipBodyKeyword + cardDescription);
            }
            else
            {
                DarkBackground.gameObject.SetActive(true);
                WhiteBackground.gameObject.SetActive(false);
                Card.gameObject.SetActive(false);
            }

            if (BigIconContainer != null)
            {
                string boosterKey = null;
                // Hidden first, so non-booster rewards and booster values other than 1, 2 or 3 end
                // with no big icon; e.g. value 2 selects the silver_booster sprite.
                BigIconContainer.gameObject.SetActive(false);
                if (Reward.Type == RewardType.Booster)
                {
                    // The as-cast assumes every booster reward is an IntReward instance.
                    IntReward intReward = Reward as IntReward;
                    if (intReward.Value == 1)
                    {
                        boosterKey = "bronze_booster";
                    }
                    else if (intReward.Value == 2)
                    {
                        boosterKey = "silver_booster";
                    }
                    else if (intReward.Value == 3)
                    {
                        boosterKey = "gold_booster";
                    }
                    if (boosterKey != null)
                    {
                        BigIconContainer.spriteName = boosterKey;
                        BigIconContainer.Update();
                        BigIconContainer.gameObject.SetActive(true);
                    }
                }
            }

            // Each optional widget below is null-checked so a prefab may omit it. Each is also
            // switched off when the type does not match, so widgets from a previous Reward do not
            // stay visible.
            if (UnknownCardIcon != null)
            {
                if (Reward.Type == RewardType.RandomCardLevel)
                {
                    UnknownCardIcon.gameObject.SetActive(true);
                    // This section and the Premium, Xp and Money sections replace any card tooltip
                    // set above.
                    ToolTip.Text = Loca.Get("random_card");
                }
                else
                {
                    UnknownCardIcon.gameObject.SetActive(false);
                }
            }

            if (PremiumLabel != null)
            {
                if (Reward.Type == RewardType.Premium)
                {
                    PremiumLabel.gameObject.SetActive(true);
                    // Premium, Xp and Money values are read through an IntReward cast and
                    // formatted by StringUtils.FormatNumber; the tooltip reuses the formatted
                    // label text.
                    PremiumLabel.text = StringUtils.FormatNumber((Reward as IntReward).Value);
                    ToolTip.Text = PremiumLabel.text + " " + Loca.Get("currency_premium");
                }
                else
                {
                    PremiumLabel.gameObject.SetActive(false);
                }
            }

            if (PremiumIcon != null)
            {
                if (Reward.Type == RewardType.Premium)
                {
                    PremiumIcon.gameObject.SetActive(true);
                }
                else
                {
                    PremiumIcon.gameObject.SetActive(false);
                }
            }

            if (XpIcon != null)
            {
                if (Reward.Type == RewardType.Xp)
                {
                    XpIcon.gameObject.SetActive(true);
                }
                else
                {
                    XpIcon.gameObject.SetActive(false);
                }
            }

            if (XpLabel != null)
            {
                if (Reward.Type == RewardType.Xp)
                {
                    XpLabel.gameObject.SetActive(true);
                    XpLabel.text = StringUtils.FormatNumber((Reward as IntReward).Value);
                    ToolTip.Text = Loca.Get("xp_display", "xp", XpLabel.text);
                }
                else
                {
                    XpLabel.gameObject.SetActive(false);
                }
            }

            if (MoneyIcon != null)
            {
                if (Reward.Type == RewardType.Money)
                {
                    MoneyIcon.gameObject.SetActive(true);
                }
                else
                {
                    MoneyIcon.gameObject.SetActive(false);
                }
            }

            if (MoneyLabel != null)
            {
                if (Reward.Type == RewardType.Money)
                {
                    MoneyLabel.gameObject.SetActive(true);
                    MoneyLabel.text = StringUtils.FormatNumber((Reward as IntReward).Value);
                    ToolTip.Text = MoneyLabel.text + " " + Loca.Get("currency_default");
                }
                else
                {
                    MoneyLabel.gameObject.SetActive(false);
                }
            }

            if (GiftIcon != null)
            {
                // Gift rewards only toggle the icon; no section sets a tooltip for them, so
                // ToolTip.Text keeps whatever it held before.
                if (Reward.Type == RewardType.GiftCard)
                {
                    GiftIcon.gameObject.SetActive(true);
                }
                else
                {
                    GiftIcon.gameObject.SetActive(false);
                }
            }
        }
    }
}
