/*
 * Wraps the remote "trade" service calls. Each public method follows the same pattern: create a
 * message, let the matching call object prepare it with the method's arguments, then queue it on
 * the remote services. Nothing is returned to the caller. Results go to the public call objects,
 * so code that needs a reply must observe those fields. Only getInsertPrice has a typed response,
 * GetInserPriceResponse; the others return raw JSON tokens.
 */
using System.Collections.Generic;

using Newtonsoft.Json.Linq;

using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.Payment;

namespace GalsaNia.Quatatia.Modules.Trade
{
	public class TradeService : BaseService
	{
        public UpJsonCall<JToken> getTradeSlots;
        public UpJsonCall<JToken> cancelOffer;
        public UpJsonCall<JToken> getOffers;
        public UpJsonCall<GetInserPriceResponse> getInsertPrice;
        public UpJsonCall<JToken> declineOffer;

        /// <summary>
        /// Every call below is created for this service and named after the remote method it
        /// invokes.
        /// </summary>
        public TradeService(IRemoteServices remoting)
			: base(remoting, "trade")
		{
            getTradeSlots = new UpJsonCall<JToken>(this, "getTradeSlots");
            cancelOffer = new UpJsonCall<JToken>(this, "cancelOffer");
            getOffers = new UpJsonCall<JToken>(this, "getOffers");
            getInsertPrice = new UpJsonCall<GetInserPriceResponse>(this, "getInsertPrice");
            declineOffer = new UpJsonCall<JToken>(this, "declineOffer");
        }

        public void GetTradeSlots()
        {
            var msg = RemoteServices.CreateMessage();
            getTradeSlots.PrepareMessage(msg);
            RemoteServices.QueueMessage(getTradeSlots, msg);
        }

        public void CancelOffer(int offerId)
        {
            var msg = RemoteServices.CreateMessage();
            cancelOffer.PrepareMessage(msg, offerId);
            RemoteServices.QueueMessage(cancelOffer, msg);
        }

        /// <summary>
        /// The flags and the two lists of card ids are passed unchanged to the remote call as
        /// filters for the offer search.
        /// </summary>
        public void GetOffers(bool groupMode, bool onlyFriends, bool ignoreRandomTrades, List<int> ownCards, List<int> requestedCards)
        {
            var msg = RemoteServices.CreateMessage();
            getOffers.PrepareMessage(msg, groupMode, onlyFriends, ignoreRandomTrades, ownCards, requestedCards);
            RemoteServices.QueueMessage(getOffers, msg);
        }

        /// <summary>
        /// The reply arrives on getInsertPrice as a price plus an identifier.
        /// </summary>
        public void GetInserPrice()
        {
            var msg = RemoteServices.CreateMessage();
            getInsertPrice.PrepareMessage(msg);
            RemoteServices.QueueMessage(getInsertPrice, msg);
        }

        public void DeclineOffer(int offerId)
        {
            var msg = RemoteServices.CreateMessage();
            declineOffer.PrepareMessage(msg, offerId);
            RemoteServices.QueueMessage(declineOffer, msg);
        }
    }

    /// <summary>
    /// Pairs a price with an identifier for it, the form that the trade calls in the window pass
    /// along as SelectedTradeSlot.Price and Identifier.
    /// </summary>
    public class GetInserPriceResponse
    {
        public VOPrice Price {
            get;
            set;
        }
        public string Identifier {
            get;
            set;
        }
    }
}
