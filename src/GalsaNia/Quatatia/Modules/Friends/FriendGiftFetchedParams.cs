namespace GalsaNia.Quatatia.Modules.Friends
{
    public class FriendGiftFetchedParams
    {
        /// <summary>
        /// Gets or sets the card.
        /// </summary>
        /// <value>The card.</value>
        public int card { get; set; }
    }
}
