/*
 * Decides whether a card matches a type and a category by testing shared bit flags, and merges two
 * filters field by field. A type of Unknown matches every card type, and a category of 0 switches
 * the category test off. Filter and FilterCard apply the same rule, one to a sequence and one to a
 * single card.
 */
namespace GalsaNia.Quatatia.Modules.Cards
{
    using System.Collections.Generic;
    using System.Linq;

    public class CardFilter : ICardFilter
    {
        /// <summary>
        /// Fixed at construction: true when the category given is 0; changing CardCategory through
        /// its setter later does not change it.
        /// </summary>
        private readonly bool _ignoreCategory;

        public CardFilter()
            : this(CardType.Unknown, 0)
        {
            _ignoreCategory = true;
        }

        public CardFilter(CardType cardType)
            : this(cardType, 0)
        {
            _ignoreCategory = true;
        }

        public CardFilter(CardType cardType, int cardCategory)
        {
            if (cardCategory == 0)
            {
                _ignoreCategory = true;
            }

            CardType = cardType;
            CardCategory = cardCategory;
        }

        public CardType CardType { get; set; }

        public int CardCategory { get; set; }

        /// <summary>
        /// A card passes when it shares a type bit and a category bit; with category 6, a card of
        /// category 2 passes (6 &amp; 2 = 2) and one of category 1 fails (6 &amp; 1 = 0).
        /// </summary>
        public IEnumerable<ICard> Filter(IEnumerable<ICard> cards)
        {
            // Where is lazy, so the test runs only when the result is enumerated and sees the
            // properties as they are then.
            var filteredCards = cards.Where((card) =>
                (CardType == CardType.Unknown || ((card.type & CardType) > 0))
                && (_ignoreCategory || (CardCategory > 0 && ((card.category & CardCategory) > 0))));
            return filteredCards;
        }

        public bool FilterCard(ICard card)
        {
            return (CardType == CardType.Unknown || ((card.type & CardType) > 0))
                   && (_ignoreCategory || (CardCategory > 0 && ((card.category & CardCategory) > 0)));
        }

        /// <summary>
        /// Merging this filter (Decoration, 4) with another (Unknown, 0) gives (Decoration, 4),
        /// since only a known type or a category above 0 in the other filter wins.
        /// </summary>
        public ICardFilter OverwriteWith(ICardFilter anotherFilter)
        {
            // The constructor switches off the category test only when the merged category is 0.
            var overwritten = new CardFilter(
                anotherFilter.CardType == CardType.Unknown ? this.CardType : anotherFilter.CardType,
                anotherFilter.CardCategory > 0 ? anotherFilter.CardCategory : CardCategory);
            return overwritten;
        }

        public override bool Equals(object obj)
        {
            if (obj == null)
            {
                return false;
            }

            var filter = obj as ICardFilter;
            // True only when both filters share at least one category bit and one type bit, so a
            // filter with category 0 never equals another.
            return filter != null && (filter.CardCategory & this.CardCategory) > 0
                   && ((filter.CardType & this.CardType) > 0);
        }

        public override int GetHashCode()
        {
            return this.CardCategory.GetHashCode() + this.CardType.GetHashCode();
        }
    }
}
