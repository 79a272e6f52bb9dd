/*
 * Client for the "Payment" remote service, with one method per server call: buying cards,
 * unlocking a card and buying a gift card for a friend. Each method builds a new call object per
 * request and passes the callbacks with an argument array in the order the server expects. The
 * error callback may be left null.
 */
namespace GalsaNia.Quatatia.Modules.Cards.Payment
{
    using GalsaNia.Core.WebServices;
    using GalsaNia.Quatatia.Payment;
    using GalsaNia.Quatatia.WebServices;
    using GalsaNia.Quatatia.Modules.Friends;

    public class CardPaymentService : BaseService
    {
        public CardPaymentService(IRemoteServices remoting)
            : base(remoting, "Payment")
        {
        }

        public void BuyCard(ICard card, int amount, System.Action<BuyCardResponse> resultCallback, System.Action<WebError> errorCallback = null)
        {
            var uCall = new UpJsonCall<BuyCardResponse>(this, "buyCard");            
            // Arguments go in the order card id, then amount.
            uCall.Call(resultCallback, errorCallback, new object[] { card.Id, amount });          
        }

        public void UnlockCard(ICard card, System.Action<UnlockCardResponse> resultCallback, System.Action<WebError> errorCallback = null)
        {
            var uCall = new UpJsonCall<UnlockCardResponse>(this, "unlockCard");
            uCall.Call(resultCallback, errorCallback, new object[] { card.Id });
        }   

        public void BuyGiftCardForFriend(ICard card, int amount, IFriend friend, System.Action<BuyGiftCardResponse> resultCallback, System.Action<WebError> errorCallback = null)
        {
            var uCall = new UpJsonCall<BuyGiftCardResponse>(this, "buyGiftCardForFriend");
            // The server receives the card id, the friend's user id, then the amount, an order
            // that differs from the method's parameters.
            uCall.Call(resultCallback, errorCallback, new object[] { card.Id, friend.UserId, amount });
        }

    }
}
