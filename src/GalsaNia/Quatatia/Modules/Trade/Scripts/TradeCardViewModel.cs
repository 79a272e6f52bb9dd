/*
 * Displays a trade card. For a VORandomCard it fills the image, title, a "Rarity: " label and the
 * description, and hides the currency label and animal info. For any other card, or for no card,
 * it shows the currency label again and falls back to the base CardViewModel refresh.
 */
using GalsaNia.Quatatia.Modules.Cards;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
    public class TradeCardViewModel : CardViewModel
    {
        public override void Refresh()
        {
            if ((Card != null) && (Card is VORandomCard))
            {
                // The image is searched among children, inactive ones included; if none is found,
                // only the image step is skipped.
                CardImage img = GetComponentsInChildren<CardImage>(true).FirstOrDefault();
                if (img != null) img.Card = Card;
                if (Title != null) Title.text = Card.Translation;
                if (Rarity != null) Rarity.text = "Rarity: " + Card.rarity.ToString();
                if (CardDescription != null)
                {
                    CardDescription.gameObject.SetActive(true);
                    CardDescription.text = Card.Description;
                }
                if (CurrencyLabel != null) CurrencyLabel.gameObject.SetActive(false);
                if (AnimalInfo != null) AnimalInfo.gameObject.SetActive(false);
            }
            else
            {
                if (CurrencyLabel != null) CurrencyLabel.gameObject.SetActive(true);
                base.Refresh();
            }
        }
    }
}
