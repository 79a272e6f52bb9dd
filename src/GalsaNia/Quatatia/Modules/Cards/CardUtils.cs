/*
 * Card helpers: finding a card's image by trying name variants in a fixed order, converting server
 * strings to card enums, picking a category type, and building an enclosure bit mask. The image
 * lookups return null until the own park manager is initialized. GetSprite turns any exception
 * into null, so callers see a failure the same way as a missing image.
 */
namespace GalsaNia.Quatatia.Modules.Cards
{
    using System;
    using System.Linq;
    using GalsaNia.Core.Service;
    using GalsaNia.Core.Util;
    using GalsaNia.Quatatia.Modules.Trade;
    using GalsaNia.Quatatia.Park;

    public static class CardUtils
    {
        /// <summary>
        /// Card image lookup with the "_card" suffix, including the factory name fallbacks.
        /// </summary>
        public static SetAnimationFrame GetCardImageSprite(this ICard card)
        {
            string suffix = "_card";
            return GetSprite(card, suffix);
        }

        /// <summary>
        /// Close-up lookup skips the factory name fallbacks, but the card image used when it finds
        /// nothing does include them.
        /// </summary>
        public static SetAnimationFrame GetContextMenuImageSprite(ICard card)
        {
            string suffix = "_closeup";
            var img = GetSprite(card, suffix, false);
            if (img == null)
            {
                // default: card image
                img = GetCardImageSprite(card);
            }

            return img;
        }

        /// <summary>
        /// Direct lookup by full image name; null when the park is not initialized or the image is
        /// missing.
        /// </summary>
        public static SetAnimationFrame GetImageSpriteByName(string cardImageName)
        {
            var mgr = ServiceLocator.Instance.GetService<IInstanceManager>().Own.ParkManager;
            if (!mgr.IsInitialized)
            {
                return null;
            }

            var animationRepository = ServiceLocator.Instance.GetService<AnimationRepository>();

            return animationRepository.HasImage(cardImageName)
                ? animationRepository.GetImage(cardImageName)
                : null;
        }

        /// <summary>
        /// Part cards are first swapped for the card they redeem, then the image is looked up by
        /// factory template or by card name; a random card with no image gets a question mark.
        /// </summary>
        public static SetAnimationFrame GetSprite(ICard card, string suffix, bool includeFactories = true)
        {
            try
            {

                if (card == null)
                    return null;

                SetAnimationFrame spriteFrame = null;

                if (card.type == CardType.Part)
                {
                    // Shows the redeemed card's image; if the lookup yields null, the check below
                    // returns null.
                    if (card.redeemCardId != null)
                    {
                        var cardMgr = ServiceLocator.Instance.GetService<ICardManager>();
                        card = cardMgr.GetCard((int)card.redeemCardId);
                    }
                }

                var mgr = ServiceLocator.Instance.GetService<IInstanceManager>().Own.ParkManager;
                if (!mgr.IsInitialized)
                {
                    return null;
                }

                // An Id of 0 counts as no card.
                if (card == null || card.Id == 0)
                {
                    return null;
                }

                var factory = ServiceLocator.Instance.GetService<IFactoryManager>().GetFactoryByCard(card);
                
                var animationRepository = ServiceLocator.Instance.GetService<AnimationRepository>();

                // Names starting with "ground_path" take the card name route even when a factory
                // exists; a null name throws here and the catch returns null.
                if (factory != null && !(card.name).StartsWith("ground_path"))
                {
                    // get game object type, add requested suffix, normally "_card"
                    var template = factory.GetTemplateByCardID(card.Id);
                    if (template != null)
                    {
                        string imageName = template.game_object_type + suffix;

                        // remove additional suffix for babies, i.e. monkey_baby_card => monkey_card
                        string imageNameWoSuffix = imageName.Replace("_baby", string.Empty);

                        // npcs need npc_ prefix
                        if (card.type == CardType.Npc)
                        {
                            // The prefix is added after imageNameWoSuffix was taken, so for Npc
                            // cards the fallback name has no "npc_" prefix, always differs from
                            // imageName, and is tried even without a baby suffix.
                            imageName = "npc_" + imageName;
                        }

                        // try to find image with game object type + card suffix
                        if (animationRepository.HasImage(imageName))
                        {
                            spriteFrame = animationRepository.GetImage(imageName);
                        }

                        // then: try without additional suffix for babies
                        else if (imageNameWoSuffix != imageName
                            && animationRepository.HasImage(imageNameWoSuffix))
                        {
                            spriteFrame = animationRepository.GetImage(imageNameWoSuffix);
                        }

                        // then: factories' card name
                        else if (includeFactories)
                        {
                            // Tried in order: the factory name, then with "_card" replaced by
                            // "_1", then with "_card" removed, so "x_card" leads to "x_card", then
                            // "x_1", then "x"; Replace swaps every occurrence.
                            imageName = factory.GetCardImageName(card.Id);
                            if (imageName != null)
                            {
                                // card image exists?
                                if (animationRepository.HasImage(imageName))
                                {
                                    spriteFrame = animationRepository.GetImage(imageName);
                                }

                                // card with "1" instead of "card"?
                                else if (animationRepository.HasImage(imageName.Replace("_card", "_1")))
                                {
                                    spriteFrame = animationRepository.GetImage(imageName.Replace("_card", "_1"));
                                }

                                // then remove card at end of image name
                                else if (animationRepository.HasImage(imageName.Replace("_card", string.Empty)))
                                {
                                    spriteFrame = animationRepository.GetImage(
                                        imageName.Replace("_card", string.Empty));
                                }
                            }
                        }
                    }
                }
                else
                {
                    // This route has no factory name fallbacks.
                    string imageName = card.name + suffix;

                    // remove additional suffix for babies, i.e. monkey_baby_card => monkey_card
                    string imageNameWoSuffix = imageName.Replace("_baby", string.Empty);

                    // npcs need npc_ prefix
                    if (card.type == CardType.Npc)
                    {
                        imageName = "npc_" + imageName;
                    }

                    // try to find image with card name + card suffix
                    if (animationRepository.HasImage(imageName))
                    {
                        spriteFrame = animationRepository.GetImage(imageName);
                    }

                    // then: try without additional suffix for babies
                    else if (imageNameWoSuffix != imageName
                        && animationRepository.HasImage(imageNameWoSuffix))
                    {
                        spriteFrame = animationRepository.GetImage(imageNameWoSuffix);
                    }
                }

                // special handling for random cards
                if (spriteFrame == null && card is VORandomCard)
                {
                    // Fetched without a HasImage check.
                    spriteFrame = animationRepository.GetImage("icon_card_questionmark");
                }

                return spriteFrame;
            }
            catch (Exception)
            {
                // Any exception returns null.
                return null;
            }
        }
        
        public static CardRarity ConvertToRarity(string aString)
        {
            return EnumConverter<CardRarity>.Convert(aString, true);
        }

        /// <summary>
        /// Upper-cases the first letter of each underscore-separated part, so "foo_bar" becomes
        /// "Foo_Bar"; an empty part, as in "" or "a__b", makes str[0] throw.
        /// </summary>
        public static CardType ConvertToCardType(string aString)
        {
            var splitStr = aString.Split('_');
            for (int i = 0; i < splitStr.Length; i++)
            {
                var str = splitStr[i];
                splitStr[i] = char.ToUpper(str[0]) + str.Substring(1);
            }

            aString = string.Join("_", splitStr);
            return EnumConverter<CardType>.Convert(aString, false);
        }

        /// <summary>
        /// Only Decoration maps to the decorations category; every other type, including Unknown,
        /// maps to the animals and enclosures category.
        /// </summary>
        public static Type GetCategoryOfCardType(CardType type)
        {
            switch (type)
            {
                default:
                    return typeof(CardAnimalsEnclosuresCategory);
                    
                case CardType.Decoration:
                    return typeof(CardDecorationsCategory);                    
            }
        }

        public static string GetLocaString(ICard card)
        {
            // Localization key is the card name plus "_name".
            return card.name + "_name";
        }

        /// <summary>
        /// Copies the lowest seven bits (1 to 64) of AllowedEnclosureTypes and drops higher ones:
        /// 133 (128 + 4 + 1) gives 5.
        /// </summary>
        public static int GetDefaultEnclosureCategoryForAnimal(AnimalDataProvider animalData)
        {
            int cat = 0;

            if ((animalData.AllowedEnclosureTypes & 1u) > 0u)
            {
                cat += 1;
            }

            if ((animalData.AllowedEnclosureTypes & 2u) > 0u)
            {
                cat += 2;
            }

            if ((animalData.AllowedEnclosureTypes & 4u) > 0u)
            {
                cat += 4;
            }

            if ((animalData.AllowedEnclosureTypes & 8u) > 0u)
            {
                cat += 8;
            }

            if ((animalData.AllowedEnclosureTypes & 16u) > 0u)
            {
                cat += 16;
            }

            if ((animalData.AllowedEnclosureTypes & 32u) > 0u)
            {
                cat += 32;
            }

            if ((animalData.AllowedEnclosureTypes & 64u) > 0u)
            {
                cat += 64;
            }

            return cat;
        }
    }
}
