/*
 * Tracks how many of each part card the player holds by writing server counts into the card
 * manager's catalog cards. Counts come from the getCardParts reply, from successful completeCard
 * payments and from redeemCard replies. Queries filter the catalog's Part cards. Completing a set
 * goes through the payment manager at a price per missing part; redeeming calls the service
 * directly and reports the changed card on the bus. Initialisation waits for the card manager,
 * subscribes to the payment messages, requests the counts and ends on the first reply.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.CardParts;
using GalsaNia.Quatatia.Modules.CardParts.DataTransfer;
using GalsaNia.Quatatia.Modules.CardParts.Messages;
using GalsaNia.Quatatia.Modules.CardParts.Payment;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Messages;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.CardParts
{
	/// <summary>
	/// Card parts are cards of type Part in the card manager's list; this keeps their counts from
	/// CardParts.getCardParts, completes sets as payments (buy option
	/// "complete_card_part_&lt;rarity&gt;" per missing part) and redeems full sets.
	/// </summary>
	public class CardPartManager : InitializableService, ICardPartManager
	{
		private const string CompletePricePrefix = "complete_card_part_";

		private readonly CardPartService _service;
		private readonly ICardManager _cardManager;
		private readonly IPaymentManager _payment;

		public CardPartManager(IMessageBus bus, CardPartService service, ICardManager cardManager, IPaymentManager payment) : base(bus)
		{
			_service = service;
			_cardManager = cardManager;
			_payment = payment;
			_service.getCardParts.OnComplete += GetCardPartsOnComplete;
			_service.redeemCard.OnComplete += RedeemCardOnComplete;
			// Catalog cards that carry redeem_card_id get a CardPartInfo, which MissingParts reads
			// for the set size.
			_cardManager.RegisterCardInfoHandler(CreateCardPartInfo);
		}

		/// <summary>
		/// Part holdings are looked up in the catalog, so the card manager must be initialised first.
		/// </summary>
		protected override IEnumerable<IInitializable> Dependencies
		{
			get { return new[] { _cardManager as IInitializable }; }
		}

		/// <summary>
		/// A part card carries the card it redeems; other cards get no part information.
		/// </summary>
		private static ICardInfo CreateCardPartInfo(JObject cardInfoToken)
		{
			return cardInfoToken["redeem_card_id"] == null ? null : RemoteServices.Converter.DeserializeObject<CardPartInfo>(cardInfoToken.ToString());
		}

		protected override void InitializeSelf()
		{
			// The payment replies for CompleteCard arrive as bus messages, so these subscriptions
			// must exist before any purchase. They are registered for cleanup together with the
			// service.
			AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage<CompleteCardPartsResponse>>(OnCardCompleted));
			AddSubscribtionForCleanup(_bus.Subscribe<PaymentFailMessage<CompleteCardPartsResponse>>(OnCompleteFailed));
			// The start data seeds getCardParts; this sends no request while the seed is cached.
			RetrieveCardParts();
		}

		#region queries

		public ICard GetCard(int cardId)
		{
			return _cardManager.GetCard(cardId);
		}

		public IEnumerable<ICard> GetUserCardParts()
		{
			return Parts().Where(each => each.Count > 0);
		}

		public IEnumerable<ICard> FilterCards(CardRarity rarity, List<CardType> types, bool onlyOwned, string name, bool onlyTradable)
		{
			// Types are matched against the type of the card a part makes, not against Part. Names
			// are matched case-insensitively on Translation, falling back to name: "lion" matches
			// a translation of "Baby Lion".
			return Parts().Where(each =>
				(rarity == CardRarity.All || each.rarity == rarity)
				&& (types == null || types.Count == 0 || types.Contains(PartType(each)))
				&& (!onlyOwned || each.Count > 0)
				&& (!onlyTradable || each.in_trade)
				&& (string.IsNullOrEmpty(name) || (each.Translation ?? each.name ?? string.Empty).ToLower().Contains(name.ToLower())));
		}

		public IPrice GetCompletePrice(ICard card)
		{
			var perPart = PricePerPart(card);
			// The price returned is the total for all missing parts: a per-part price of 10 with a
			// 5-part set and 2 held gives 30. A complete set gives 0.
			return new VOPrice(perPart.Id, perPart.Price * MissingParts(card), perPart.Currency, perPart.MinLevel, 0, perPart.Identifier);
		}

		#endregion

		#region commands

		public void RetrieveCardParts()
		{
			_service.GetCardParts();
		}

		public void CompleteCard(ICard card)
		{
			// The result comes back through OnCardCompleted or OnCompleteFailed, not through a
			// return value.
			_payment.ExecuteRequest(new CompleteCardPartsRequest(card, PricePerPart(card), MissingParts(card), _service));
		}

		public void RedeemCard(int partCardId)
		{
			_service.RedeemCard(partCardId);
		}

		#endregion

		#region callbacks

		private void GetCardPartsOnComplete(GetCardPartsResponse response)
		{
			if (response != null)
			{
				foreach (var data in response)
				{
					var card = _cardManager.GetCard(data.id);
					if (card != null)
					{
						card.UpdateUserHasCardInfos(data);
					}
				}
			}
			// A null reply still ends initialisation and leaves every count as it was.
			IsInitializedSelf = true;
		}

		private void OnCardCompleted(PaymentSuccessMessage<CompleteCardPartsResponse> message)
		{
			var data = message.Response.Data;
			// A reply without Data, or one for a card the catalog does not know, changes nothing.
			var card = data == null ? null : _cardManager.GetCard(data.id);
			if (card != null)
			{
				card.UpdateUserHasCardInfos(data);
			}
		}

		private void OnCompleteFailed(PaymentFailMessage<CompleteCardPartsResponse> message)
		{
			_bus.Publish(new CardPartPurchaseFailedMessage(this));
		}

		private void RedeemCardOnComplete(JToken response)
		{
			ICard redeemed = null;
			// "part" is handled before "card", so when both are known the message carries the
			// redeemed card. When neither is present, the message is still published with a null
			// Card.
			foreach (var key in new[] { "part", "card" })
			{
				if (response[key] == null)
				{
					continue;
				}
				var data = response[key].ToObject<UserHasCardData>();
				var card = _cardManager.GetCard(data.id);
				if (card != null)
				{
					card.UpdateUserHasCardInfos(data);
					redeemed = card;
				}
			}
			_bus.Publish(new CardRedeemedMessage(this, redeemed));
		}

		#endregion

		private IEnumerable<ICard> Parts()
		{
			return _cardManager.GetCards().Where(each => each.type == CardType.Part);
		}

		private IPrice PricePerPart(ICard card)
		{
			// The key is built from the rarity's name in lower case; for example, a rarity named
			// Epic gives "complete_card_part_epic".
			return _payment.GetBuyOption(CompletePricePrefix + card.rarity.ToString().ToLower());
		}

		private static int MissingParts(ICard card)
		{
			var info = card.GetCardInfo<CardPartInfo>();
			// The set size comes from the part info, otherwise from parts, otherwise 0, and the
			// held count is subtracted with a floor of 0: a set of 5 with 2 held gives 3, with 7
			// held gives 0.
			return System.Math.Max(0, (info != null ? info.parts : card.parts ?? 0) - card.Count);
		}

		/// <summary>
		/// The type of the card a part makes; parts are filtered by it.
		/// </summary>
		private CardType PartType(ICard part)
		{
			// A part with no redeemCardId, or whose target card the catalog lacks, keeps its own
			// type, Part.
			var target = part.redeemCardId.HasValue ? _cardManager.GetCard(part.redeemCardId.Value) : null;
			return target != null ? target.type : part.type;
		}
	}
}
