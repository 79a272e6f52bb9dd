/*
 * Displays up to two amounts, each with a currency icon. Setting Price or SecondPrice writes the
 * formatted amount to its label, shows the default or premium icon and flags the shared layout for
 * repositioning. Icons are optional and skipped when unset, while the labels and the layout must
 * be assigned.
 */
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Scripts.Layout;
using UnityEngine;

namespace GalsaNia.Quatatia.Payment.Scripts
{
    public class CurrencyLabel : MonoBehaviour
    {
        public UILabel Value;
        public GameObject IconDefault;
        public GameObject IconPremium;
        public LayoutGroup Layout;

        public UILabel SecondValue;
        public GameObject SecondIconDefault;
        public GameObject SecondIconPremium;

        /// <summary>
        /// Write-only; assigning null fails as soon as its amount is read.
        /// </summary>
        public IPrice Price
        {
            set
            {
                Value.text = StringUtils.FormatNumber(value.Price);

                //for gui display
                if (value.Currency == Currency.Default)
                {
                    // Only Currency.Default shows the default icon; every other currency takes the
                    // premium branch below.
                    if (IconDefault != null) IconDefault.SetActive(true);
                    if (IconPremium != null) IconPremium.SetActive(false);
                }
                else
                {
                    if (IconDefault != null) IconDefault.SetActive(false);
                    if (IconPremium != null) IconPremium.SetActive(true);
                }

                // The new text can change the label's size, so the layout is asked to reposition.
                Layout.repositionNow = true;
            }
        }

        /// <summary>
        /// Mirrors Price for the second label and icon pair, sharing the same Layout.
        /// </summary>
        public IPrice SecondPrice
        {
            set
            {
                SecondValue.text = StringUtils.FormatNumber(value.Price);

                //for gui display
                if (value.Currency == Currency.Default)
                {
                    if (SecondIconDefault != null) SecondIconDefault.SetActive(true);
                    if (SecondIconPremium != null) SecondIconPremium.SetActive(false);
                }
                else
                {
                    if (SecondIconDefault != null) SecondIconDefault.SetActive(false);
                    if (SecondIconPremium != null) SecondIconPremium.SetActive(true);
                }

                Layout.repositionNow = true;
            }
        }
        

    }
}
