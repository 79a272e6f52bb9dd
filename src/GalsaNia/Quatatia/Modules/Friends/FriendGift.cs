namespace GalsaNia.Quatatia.Modules.Friends
{
    using GalsaNia.Quatatia.Modules.Cards;

    public class FriendGift
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="FriendGift"/> class.
        /// </summary>
        /// <param name="card">The card.</param>
        /// <param name="username">The username.</param>
        public FriendGift(ICard card, string username)
        {
            this.Card = card;
            this.Username = username;
        }

        /// <summary>
        /// Gets the card.
        /// </summary>
        /// <value>The card.</value>
        public ICard Card { get; private set; }

        /// <summary>
        /// Gets the username.
        /// </summary>
        /// <value>The username.</value>
        public string Username { get; private set; }
    }
}
