/*
 * Displays one shop package and starts its purchase. Setup takes a row index, picks the store
 * product at that position, then looks up its VOPaymentConfig by product id. It fills the coin
 * text, card suffix and image, bonus badge, price, picture and title. OnPurchase starts at most
 * one purchase per enable through the ready flag, and always closes the shop afterward.
 */
using System.Diagnostics.CodeAnalysis;

using GalsaNia.Core.Service;

using GalsaNia.Quatatia.Modules.Cards;

using GalsaNia.Quatatia.Services;

using UnityEngine;

using UnityEngine.Purchasing;

public class PaymentItem : MonoBehaviour
{
    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Used in Inspector.")]
    public UILabel Titlelabel = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Used in Inspector.")]
    public UILabel Upperlabel = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Used in Inspector.")]
    public UILabel LowerLabel = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Used in Inspector.")]
    public UILabel Price = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Used in Inspector.")]
    public Transform BonusTransform = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Used in Inspector.")]
    public UILabel BonuslLabel = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Used in Inspector.")]
    public UI2DSprite CardImage = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Used in Inspector.")]
    public Transform BestPriceTransform = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Used in Inspector.")]
    public Texture2D[] PaymentImages = null;

    [SuppressMessage("StyleCop.CSharp.MaintainabilityRules", "SA1401:FieldsMustBePrivate", Justification = "Used in Inspector.")]
    public UITexture PaymentImage = null;

    private Product item;
    private VOPaymentConfig config;
    /// <summary>
    /// Set true in OnEnable and false after a purchase starts, so a second tap before the row is
    /// re-enabled buys nothing.
    /// </summary>
    private bool ready;

    public void OnPurchase()
    {
        if (this.ready)
        {
            PaymentController.Instance.Purchase(this.item.definition.id);
            this.ready = false;
        }

        // Runs whether or not a purchase was started.
        PaymentController.Instance.Close();
    }

    public void Setup(int listIndex)
    {
        this.item   = PaymentController.Instance.StoreController.products.all[listIndex];
        this.config = PaymentController.Instance.PaymentConfig[this.item.definition.id];

        var cardManager = ServiceLocator.Instance.GetService<ICardManager>();
        var assets      = ServiceLocator.Instance.GetService<AnimationRepository>();

        this.BestPriceTransform.gameObject.SetActive(this.config.IsBestPrice);

        // Replaces %%value%% with the coin count, e.g. Coins 500 puts "500" in the text.
        this.Upperlabel.text = Loca.Get("label_paymentcoins").Replace("%%value%%", this.config.Coins.ToString());

        // Only the first card is named. One card gives " + " and its name; three cards give " + 3x
        // " and the first card's name. No cards leaves the label empty.
        if (this.config.Cards.Count == 1)
        {
            this.LowerLabel.text = " + " + Loca.Get(cardManager.GetCard(this.config.Cards[0]).name + "_name");
        }
        else if (this.config.Cards.Count > 1)
        {
            this.LowerLabel.text = " + " + this.config.Cards.Count + "x " + Loca.Get(cardManager.GetCard(this.config.Cards[0]).name + "_name");
        }
        else
        {
            this.LowerLabel.text = string.Empty;
        }

        // CardImage is optional. When present, its parent is shown only if the package has cards.
        if (this.CardImage != null && this.config.Cards.Count > 0)
        {
            this.CardImage.transform.parent.gameObject.SetActive(true);
            this.CardImage.sprite2D = assets.GetImage(cardManager.GetCard(this.config.Cards[0]).name + "_card").Sprite;
        }
        else if (this.CardImage != null)
        {
            this.CardImage.transform.parent.gameObject.SetActive(false);
        }

        // BonusTransform is optional. When present, BonuslLabel is written only for a positive
        // bonus, e.g. Bonus 20 shows "20%".
        if (this.BonusTransform != null)
        {
            if (this.config.Bonus > 0)
            {
                this.BonuslLabel.text = this.config.Bonus + "%";
                this.BonusTransform.gameObject.SetActive(true);
            }
            else
            {
                this.BonusTransform.gameObject.SetActive(false);
            }
        }

        // Two decimals in the current culture plus the ISO code and an asterisk, e.g. 4.5 in EUR
        // gives "4.50 EUR*".
        this.Price.text = this.item.metadata.localizedPrice.ToString("f2") + " " + this.item.metadata.isoCurrencyCode + "*";

        // PaymentImages needs an entry for every row index shown.
        this.PaymentImage.mainTexture = this.PaymentImages[listIndex];

        // Title keys are 1-based: index 0 reads "payment_package_title_1".
        this.Titlelabel.text = Loca.Get("payment_package_title_" + (listIndex + 1));
    }

    private void OnEnable()
    {
        this.ready = true;
    }
}
