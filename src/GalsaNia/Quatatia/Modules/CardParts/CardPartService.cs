using System;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.CardParts.DataTransfer;
using GalsaNia.Quatatia.Modules.CardParts.Payment;
using GalsaNia.Quatatia.WebServices;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.CardParts
{
	/// <summary>
	/// Remote calls of the "CardParts" service: the player's card parts, redeeming a full set for
	/// its card and (as a payment) completing a set.
	/// </summary>
	public class CardPartService : BaseService
	{
		public readonly UpJsonCall<GetCardPartsResponse> getCardParts;

		/// <summary>
		/// Answers {part, card}: the part's and the redeemed card's new counts.
		/// </summary>
		public readonly UpJsonCall<JToken> redeemCard;

		public CardPartService(IRemoteServices remoting) : base(remoting, "CardParts")
		{
			getCardParts = new UpJsonCall<GetCardPartsResponse>(this, "getCardParts");
			redeemCard = new UpJsonCall<JToken>(this, "redeemCard");
		}

		public void GetCardParts()
		{
			var message = RemoteServices.CreateMessage();
			getCardParts.PrepareMessage(message);
			RemoteServices.QueueMessage(getCardParts, message);
		}

		public void RedeemCard(int partCardId)
		{
			var message = RemoteServices.CreateMessage();
			redeemCard.PrepareMessage(message, partCardId);
			RemoteServices.QueueMessage(redeemCard, message);
		}

		public void CompleteCard(int partCardId, Action<CompleteCardPartsResponse> resultCallback, Action<WebError> errorCallback = null)
		{
			new UpJsonCall<CompleteCardPartsResponse>(this, "completeCard").Call(resultCallback, errorCallback, partCardId);
		}
	}
}
