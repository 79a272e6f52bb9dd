/*
 * Client for the "Shop" remote service. Each call object is built once in the constructor and
 * reused for every request of its kind. Each public method follows the same steps: create a
 * message, let the call object fill in its arguments, then queue the message under that same call
 * object. The methods return nothing and take no callbacks.
 */
namespace GalsaNia.Quatatia.Modules.Cards
{
    using GalsaNia.Core.WebServices;
    using GalsaNia.Quatatia.ValueObjects;
    using GalsaNia.Quatatia.WebServices;
    using GalsaNia.Quatatia.Payment;
    using GalsaNia.Quatatia.Modules.Cards.DataTransfer;

    public class CardService : BaseService
    {
        public UpJsonCall<GetAllCardsResponse> getAllCards;
        public UpJsonCall<GetLibraryCardsResponse> getLibraryCards;
        public UpJsonCall<SellCardResponse> sellCard;
        public UpJsonCall<ReleaseCardResponse> releaseCard;
        /// <summary>
        /// Its result is typed as a card, while sellCard and releaseCard use response wrappers.
        /// </summary>
        public UpJsonCall<VOCard> trashCard;
        public UpJsonCall<VOPrice> getUnlockCardPrice;

        public CardService(IRemoteServices remoting)
            : base(remoting, "Shop")
        {
            this.getAllCards = new UpJsonCall<GetAllCardsResponse>(this, "getAllCards");
            this.getLibraryCards = new UpJsonCall<GetLibraryCardsResponse>(this, "getLibraryCards");
            this.sellCard = new UpJsonCall<SellCardResponse>(this, "sellCard");
            this.releaseCard = new UpJsonCall<ReleaseCardResponse>(this, "releaseCard");
            this.trashCard = new UpJsonCall<VOCard>(this, "trashCard");
            this.getUnlockCardPrice = new UpJsonCall<VOPrice>(this, "getUnlockCardPrice");
        }

        public void GetAllCards()
        {
            // Create, prepare, then queue: the message is prepared and queued by the same call
            // object.
            var msg = this.RemoteServices.CreateMessage();
            this.getAllCards.PrepareMessage(msg);
            this.RemoteServices.QueueMessage(this.getAllCards, msg);
        }

        public void GetLibraryCards()
        {
            var msg = this.RemoteServices.CreateMessage();
            this.getLibraryCards.PrepareMessage(msg);
            this.RemoteServices.QueueMessage(this.getLibraryCards, msg);
        }
        
        public void SellCard(ICard card, int amount)
        {
            var msg = this.RemoteServices.CreateMessage();
            // Only the card's id and the amount are sent, so card must not be null.
            this.sellCard.PrepareMessage(msg, card.Id, amount);
            this.RemoteServices.QueueMessage(this.sellCard, msg);
        }

        public void ReleaseCard(ICard card, int amount)
        {
            var msg = this.RemoteServices.CreateMessage();
            this.releaseCard.PrepareMessage(msg, card.Id, amount);
            this.RemoteServices.QueueMessage(this.releaseCard, msg);
        }

        public void TrashCard(ICard card, int amount)
        {
            var msg = this.RemoteServices.CreateMessage();
            this.trashCard.PrepareMessage(msg, card.Id, amount);
            this.RemoteServices.QueueMessage(this.trashCard, msg);
        }

        public void GetUnlockCardPrice()
        {
            var msg = this.RemoteServices.CreateMessage();
            this.getUnlockCardPrice.PrepareMessage(msg);
            this.RemoteServices.QueueMessage(this.getUnlockCardPrice, msg);
        }
    }
}
