/*
 * Client for three trade calls on the remote "Payment" service. Each method builds an UpJsonCall
 * named after the server method and passes its arguments in order. The caller's result and error
 * callbacks are handed on unchanged. The error callback is optional and defaults to null.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using System;

namespace GalsaNia.Quatatia.Modules.Trade.Payment
{
    public class TradePaymentService : BaseService
    {
        public TradePaymentService(IRemoteServices remoting)
            : base(remoting, "Payment")
        {
        }

        public void InsertTradeOffer(int offerId, int requestId, string slotType, bool randomTrade, int friendId, Action<InsertTradeOfferResponse> resultCallback, Action<WebError> errorCallback = null, bool failIfNoMatch = false)
        {
            var Call = new UpJsonCall<InsertTradeOfferResponse>(this, "insertTradeOffer");
            // Arguments are positional, so this order, ending with failIfNoMatch, must match the
            // server method's parameter list.
            Call.Call(resultCallback, errorCallback, new object[6] { offerId, requestId, slotType, randomTrade, friendId, failIfNoMatch });
        }

        public void AcceptTradeOffer(int offerId, int offeredCardId, int requestedCardId, string slotyType, Action<AcceptTradeOfferResponse> resultCallback, Action<WebError> errorCallback = null)
        {
            var Call = new UpJsonCall<AcceptTradeOfferResponse>(this, "acceptTradeOffer");
            // Unlike the other calls, the four arguments are passed directly as a params list.
            Call.Call(resultCallback, errorCallback, offerId, offeredCardId, requestedCardId, slotyType);
        }

        public void AccelerateTradeSlot(int offerId, Action<FinishTradeslotCooldownResponse> resultCallback, Action<WebError> errorCallback = null)
        {
            var Call = new UpJsonCall<FinishTradeslotCooldownResponse>(this, "accelerateTradeSlot");
            // FinishTradeslotCooldownRequest passes a slot id here, despite the parameter name.
            Call.Call(resultCallback, errorCallback, new object[1] { offerId });
        }
    }
}
