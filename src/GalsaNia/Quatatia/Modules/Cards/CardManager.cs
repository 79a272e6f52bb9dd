/*
 * Keeps an in-memory catalogue of cards loaded from the card web service, merges the player's
 * library data into it, and answers lookups, sell, release, trash and unlock requests against it.
 * Start-up is a chain of callbacks: InitializeSelf wires the service events and requests all
 * cards. ProcessAllCards rebuilds the catalogue through the registered CardInfoHandler delegates
 * and then requests the library. getLibraryCards_OnComplete merges ownership and unlock flags,
 * marks the service initialized and publishes UserCardsReceivedMessage. As a task handler it also
 * turns task type strings and parameter arrays into tasks, shop navigation actions and icon
 * providers, resolving card ids through factory templates.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Quatatia.Payment.Notifications;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.CardParts;
using GalsaNia.Quatatia.Modules.CardParts.Messages;
using GalsaNia.Quatatia.Modules.Cards.DataTransfer;
using GalsaNia.Quatatia.Modules.Cards.Messages;
using GalsaNia.Quatatia.Modules.Cards.Payment;
using GalsaNia.Quatatia.Modules.Cards.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Statistics.Messages;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Tasks.Actions;
using GalsaNia.Quatatia.Modules.Tasks.Progress;
using GalsaNia.Quatatia.Modules.Tasks.TaskIconProvider;
using GalsaNia.Quatatia.Modules.Tasks.Trigger;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Quatatia.Payment.Notifications;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.ValueObjects;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Cards
{
    /// <summary>
    /// Most public members read _allCards and so expect the all-cards response to have arrived
    /// first; before that the list is null, and the Find-based lookups throw on it.
    /// </summary>
    public class CardManager : InitializableService, ICardManager, ITaskHandler
    {
        /// <summary>
        /// Only the card service, balance provider, statistics and constants are kept; the bus goes
        /// to the base class, which exposes it as _bus.
        /// </summary>
        public CardManager(CardService cardService, IMessageBus bus, IBalanceProvider balanceProvider, IStatistics statistics, IGameConstants constants, IUserLevelProvider userLevel)
            : base(bus)
        {
            _cardService = cardService;
            _balanceProvider = balanceProvider;
            _statistics = statistics;
            _constants = constants;
        }

        /// <summary>
        /// Reports its initialization priority to the InitializableService base.
        /// </summary>
        public override InitPriority Priority
        {
            get { return InitPriority.Information; }
        }

        /// <summary>
        /// Base unlock price as sent by the server; it stays null until
        /// getUnlockCardPrice_OnComplete runs, and CalcUnlockPriceForCard needs it.
        /// </summary>
        private IPrice UnlockCardPrice;

        private CardService _cardService;
        private List<ICard> _allCards;
        private IBalanceProvider _balanceProvider;
        private IStatistics _statistics;
        private IGameConstants _constants;
        /// <summary>
        /// The factory and instance managers are resolved lazily by CreateTask and
        /// CreateTaskAction, not in the constructor. CreateImageProvider uses _factoryManager
        /// without resolving it, so for its template branches one of those two must already have
        /// run.
        /// </summary>
        private IFactoryManager _factoryManager;
        private IInstanceManager _instanceManager;

        /// <summary>
        /// Card info parsers, created on the first RegisterCardInfoHandler call. ProcessAllCards
        /// loops over this list without a null check, so at least one handler must be registered
        /// before the all-cards response arrives.
        /// </summary>
        private List<CardInfoHandler> _handlers;

        /// <summary>
        /// Every service event is hooked up before GetAllCards and GetUnlockCardPrice are sent, so
        /// a quick response still reaches its handler.
        /// </summary>
        protected override void InitializeSelf()
        {
            Logger.Log("Init Cards");

            _cardService.getAllCards.OnComplete += getAllCards_OnComplete;
            _cardService.getAllCards.OnError += onError;

            _cardService.getLibraryCards.OnComplete += getLibraryCards_OnComplete;
            _cardService.getLibraryCards.OnError += onError;

            _cardService.sellCard.OnComplete += sellCard_OnComplete;
            _cardService.sellCard.OnError += onError;

            _cardService.releaseCard.OnComplete += releaseCard_OnComplete;
            _cardService.releaseCard.OnError += onError;

            _cardService.getUnlockCardPrice.OnComplete += getUnlockCardPrice_OnComplete;
            _cardService.getUnlockCardPrice.OnError += onError;

            // Only completion is handled for trashCard; the card returned by the server is merged
            // into the catalogue.
            _cardService.trashCard.OnComplete += TrashCardOnComplete;

            // The three bus subscriptions go through AddSubscribtionForCleanup, so the base class
            // holds their handles.
            AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage<BuyCardResponse>>(OnCardBought));
            AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage<UnlockCardResponse>>(OnCardUnlocked));
            AddSubscribtionForCleanup(_bus.Subscribe<UserCardsUpdateRequired>(OnUserCardsUpdateRequired));

            // Registers this instance with the task factory and registers the gift card popup
            // builder with the backend notification manager.
            ServiceLocator.Instance.GetService<ITaskFactory>().RegisterTaskHandler(this);
            ServiceLocator.Instance.GetService<IBackendNotificationManager>().AddNotificationHandler(BackendNotificationTemplate.GIFT_CARD, OnFreeCards);

            // Starts the load chain: the all-cards response triggers the library request, and only
            // the library response marks the service initialized.
            RefreshCards();
            _cardService.GetUnlockCardPrice();
        }

        /// <summary>
        /// Merges the server's copy of the trashed card into the catalogue before announcing it, so
        /// listeners of CardRedeemedMessage read the updated count.
        /// </summary>
        private void TrashCardOnComplete(VOCard card)
        {
            UpdateUserCard(card);
            _bus.Publish(new CardRedeemedMessage(this, card));
        }

        /// <summary>
        /// Builds the gift popup from a backend notification whose "cards" parameter holds card
        /// ids.
        /// </summary>
        private NotificationConfig OnFreeCards(VOBackendNotification notification)
        {
            var giftedCards = new List<ICard>();

            var cardManager = ServiceLocator.Instance.GetService<ICardManager>();
            // Each value under "cards" is taken as a token whose string form is an integer card
            // id.
            JToken[] cardsTokens = notification.Params["cards"].Values().ToArray();

            foreach (var cardsToken in cardsTokens)
            {
                // int.Parse throws on any token that is not an integer. Lookup goes through the
                // located ICardManager, and whatever GetCard returns, null included, is added to
                // the list.
                giftedCards.Add(cardManager.GetCard(int.Parse(cardsToken.ToString())));
            }

            const string INFO_EXTERNAL_TEXT_KEY = "gift_cards_popup_title";

            return new NotificationConfig(
                typeof (FreeCardNotification),
                new[] { new NotificationButton(Loca.Get("alert_button_ok")) },
                new FreeCardNotificationData
                {
                    Cards = giftedCards,
                    Title = Loca.Get(INFO_EXTERNAL_TEXT_KEY),
                    Id = notification.Id,
                    Priority = PopupPriority.PRIORITY_EXTERNAL
                });
        }

        /// <summary>
        /// Removes exactly the service event handlers that InitializeSelf added; the bus
        /// subscriptions are left to the cleanup list.
        /// </summary>
        protected override void DeInitializeSelf()
        {
            _cardService.getAllCards.OnComplete -= getAllCards_OnComplete;
            _cardService.getAllCards.OnError -= onError;

            _cardService.getLibraryCards.OnComplete -= getLibraryCards_OnComplete;
            _cardService.getLibraryCards.OnError -= onError;

            _cardService.sellCard.OnComplete -= sellCard_OnComplete;
            _cardService.sellCard.OnError -= onError;

            _cardService.releaseCard.OnComplete -= releaseCard_OnComplete;
            _cardService.releaseCard.OnError -= onError;

            _cardService.getUnlockCardPrice.OnComplete -= getUnlockCardPrice_OnComplete;
            _cardService.getUnlockCardPrice.OnError -= onError;

            _cardService.trashCard.OnComplete -= TrashCardOnComplete;
        }

        /// <summary>
        /// Fires the request only; the catalogue is replaced later, when the response reaches
        /// getAllCards_OnComplete.
        /// </summary>
        public void RefreshCards()
        {
            _cardService.GetAllCards();
        }

        /// <summary>
        /// Returns the live list itself, null before the first load. A caller that keeps it still
        /// holds the old list after a reload, because ProcessAllCards builds a new one.
        /// </summary>
        public IEnumerable<ICard> GetCards()
        {
            return _allCards;
        }

        /// <summary>
        /// Yields cards the player owns (Count above zero) or has manually unlocked, leaving out
        /// any card that carries a CardPartInfo. The query is lazy, so it reads card state at
        /// enumeration time, and it returns null before the first load.
        /// </summary>
        public IEnumerable<ICard> GetUserCards()
        {
            return _allCards?.Where(each => (each.Count > 0 || each.ManuallyUnlocked) && !each.HasCardInfo<CardPartInfo>());
        }

        /// <summary>
        /// Returns the same full list as GetCards; the rarity and category searches in the task
        /// helpers use it as the shop range.
        /// </summary>
        public IEnumerable<ICard> GetShopCards()
        {
            return _allCards;
        }

        /// <summary>
        /// Where throws on a null source, so this needs the catalogue to be loaded.
        /// </summary>
        public IEnumerable<ICard> GetGiftShopCards()
        {
            return _allCards.Where(each => each.in_giftshop);
        }

        /// <summary>
        /// A purchase response may carry no card; the catalogue is updated only when NewCard is
        /// present.
        /// </summary>
        private void OnCardBought(PaymentSuccessMessage<BuyCardResponse> message)
        {
            if (message.Response.NewCard != null)
            {
                UpdateUserCard(message.Response.NewCard);
            }
        }

        private void OnCardUnlocked(PaymentSuccessMessage<UnlockCardResponse> message)
        {
            UnlockCard(message.Response.Data.Card);
        }

        private void OnUserCardsUpdateRequired(UserCardsUpdateRequired message)
        {
            _cardService.GetLibraryCards();
        }

        /// <summary>
        /// Updates the existing catalogue object in place instead of swapping it, so every holder
        /// of that ICard sees the new data. An id that is not in the catalogue is silently ignored.
        /// </summary>
        public void UpdateUserCard(ICard card)
        {
            ICard oldCard = _allCards.Find((ICard c) => c.Id == card.Id);

            if (oldCard != null)
            {
                oldCard.Update(card);
            }
        }

        /// <summary>
        /// Money cards are not kept as catalogue items; receiving one only refreshes the balance.
        /// </summary>
        public void AddCardFromServer(ICard card)
        {
            if (card.type == CardType.Money)
            {
                _balanceProvider.RefreshBalance();
                return;
            }

            UpdateUserCard(card);
        }

        /// <summary>
        /// Applies a local count change without a server round trip. The card must be in the
        /// catalogue, since a null result from Find is dereferenced.
        /// </summary>
        public void AddCard(ICard card, int amount)
        {
            if (card.type == CardType.Money)
            {
                _balanceProvider.RefreshBalance();
                return;
            }

            ICard cardToChange = _allCards.Find((ICard c) => c.Id == card.Id);

            // LastAction is stamped when a card first arrives (count was 0) or on any removal. For
            // example, count 0 plus 3 stamps the time and gives 3, while count 5 plus 2 only gives
            // 7.
            if ((cardToChange.Count == 0) || (amount < 0))
            {
                // Unix time: seconds since 1970-01-01 UTC, truncated to int.
                TimeSpan currentTime = DateTime.UtcNow - new DateTime(1970, 1, 1);
                cardToChange.LastAction = (int)currentTime.TotalSeconds;
            }

            cardToChange.Count += amount;
        }

        /// <summary>
        /// Linear search by id; returns null when the id is unknown.
        /// </summary>
        public ICard GetCard(int cardId)
        {
            return _allCards.Find((ICard c) => c.Id == cardId);
        }

        /// <summary>
        /// Ordinal, case-sensitive match that returns the first card with that name.
        /// </summary>
        public ICard GetCardByName(string cardName)
        {
            return _allCards.Find((ICard c) => string.Equals(c.name, cardName));
        }

        /// <summary>
        /// Same first-match search as GetCardByName, but the card type must match as well.
        /// </summary>
        public ICard GetCardByNameAndType(string cardName, CardType type)
        {
            return _allCards.Find((c)=> c.name == cardName && c.type == type);
        }

        /// <summary>
        /// Only opens the confirmation popup. The OK button calls back into OnSellCard, which
        /// chooses between selling and releasing.
        /// </summary>
        public void SellCard(ICard card)
        {
            var buttons = new[] { new NotificationButton(Loca.Get("alert_button_ok"), OnSellCard) };

            _bus.Publish(new ShowPopupMessage(this, typeof(SellCardNotification), buttons, new SellCardNotificationData { Card = card }));
        }

        public void SellCard(ICard card, int amount)
        {
            _cardService.SellCard(card, amount);
        }

        public void ReleaseCard(ICard card, int amount)
        {
            _cardService.ReleaseCard(card, amount);
        }

        /// <summary>
        /// Animal cards are released unless the popup's sell toggle is on, and every other card
        /// type is always sold. Either way the amount comes from the popup.
        /// </summary>
        private void OnSellCard(INotification notification)
        {
            var sellCardNotification = notification as SellCardNotification;

            if (sellCardNotification.SellToggle.value || sellCardNotification.Card.type != CardType.Animal)
            {
                SellCard(sellCardNotification.Card, sellCardNotification.SellAmount);
            }
            else
            {
                ReleaseCard(sellCardNotification.Card, sellCardNotification.SellAmount);
            }
        }

        /// <summary>
        /// Shared by all service requests except trash. Any failure, including one after start-up,
        /// sets IsInitializedSelf, so a failed load does not leave initialization waiting.
        /// </summary>
        private void onError(WebError error)
        {
            Logger.Log(error);
            IsInitializedSelf = true;
        }

        /// <summary>
        /// Handlers are called in registration order for every card of each full load.
        /// </summary>
        public void RegisterCardInfoHandler(CardInfoHandler handler)
        {
            if (_handlers == null)
            {
                _handlers = new List<CardInfoHandler>();
            }
            _handlers.Add(handler);
        }

        private void getAllCards_OnComplete(GetAllCardsResponse response)
        {
            ProcessAllCards(response);
        }

        /// <summary>
        /// Rebuilds the catalogue from scratch, so cards missing from the response disappear and
        /// fresh objects replace the old ones. Per-user data is cleared until the library response
        /// is merged in again.
        /// </summary>
        private void ProcessAllCards(GetAllCardsResponse response)
        {
            _allCards = new List<ICard>();

            List<VOCard> cards = response.Cards;
            var cardsFromCache = new List<VOCard>();

            foreach (VOCard vo in cards)
            {
                // collect CardParts if necessary
                VOCard card = vo;
                // Each handler gets the raw CardInfoToken and may return null when the token is
                // not its kind. Every non-null info gets a back-link to its card and is attached,
                // so one card can gather infos from several handlers.
                foreach (CardInfoHandler handler in _handlers)
                {
                    ICardInfo cardInfo = handler(vo.CardInfoToken);
                    if (cardInfo != null)
                    {
                        cardInfo.Card = card;
                        card.AddCardInfo(cardInfo);
                    }
                }

                cardsFromCache.Add(card);
                _allCards.Add(card);
            }

            // The library request runs only after the catalogue exists, because its handler looks
            // up every entry by id.
            RefreshLibrary();
        }

        private void RefreshLibrary()
        {
            _cardService.GetLibraryCards();
        }

        /// <summary>
        /// Sets each cached info's back-link to its owning card before the list replaces the
        /// catalogue.
        /// </summary>
        private void SetCardsFromCache(List<VOCard> data)
        {
            data.ForEach((c) => c.GetCardInfos().ToList().ForEach((i)=> i.Card = c));
            _allCards = data.Cast<ICard>().ToList();
        }

        /// <summary>
        /// Merges per-user ownership into the catalogue. Each library id must exist in the
        /// catalogue, since the GetCard result is dereferenced.
        /// </summary>
        private void getLibraryCards_OnComplete(GetLibraryCardsResponse response)
        {
            foreach (UserHasCardData each in response.Library)
            {
                ICard card = GetCard(each.id);
                card.UpdateUserHasCardInfos(each);
            }

            // Recomputes the flag for every card, so a card missing from UnlockedCards is set back
            // to false, not left as before.
            _allCards.ForEach((c) => { c.ManuallyUnlocked = response.UnlockedCards.Contains(c.Id); });

            // Only the first library response completes initialization. Later responses, for
            // example after UserCardsUpdateRequired, only publish the message below.
            if (!IsInitialized)
            {
                IsInitializedSelf = true;
            }

            _bus.Publish(new UserCardsReceivedMessage(this));
        }

        /// <summary>
        /// A response without success is dropped with no message. On success the card is merged and
        /// the balance is fetched again, since selling changes it.
        /// </summary>
        private void sellCard_OnComplete(SellCardResponse response)
        {
            if (response.Success)
            {
                UpdateUserCard(response.Card);
                _balanceProvider.RefreshBalance();
            }
        }

        private void releaseCard_OnComplete(ReleaseCardResponse response)
        {
            if (response.Success)
            {
                // The count difference must be read before UpdateUserCard overwrites the local
                // count. For example, local 5 and server 3 mean 2 cards were released.
                int releasedCardsCount = GetCard(response.Card.Id).Count - response.Card.Count;
                UpdateUserCard(response.Card);

                // XP, the stat action and the statistics counter all use that same released count.
                _bus.Publish(new XpReceivedMessage(this, response.granted_xp));
                _bus.Publish(new UpdateStatActionMessage(this, "released", response.Card, releasedCardsCount));

                _statistics.IncrementStat("releases", releasedCardsCount);
            }
        }

        /// <summary>
        /// Stores the base unlock price that CalcUnlockPriceForCard adds to.
        /// </summary>
        private void getUnlockCardPrice_OnComplete(VOPrice response)
        {
            UnlockCardPrice = response;
        }

        /// <summary>
        /// Price for unlocking a card early: the base price plus a level-gap surcharge built from
        /// three game constants and the player's current level.
        /// </summary>
        public IPrice CalcUnlockPriceForCard(ICard card)
        {
            float minLevelLimit = _constants.GetNumber("unlock_shop_card_level_cap");
            float minLevelIncrementLinear = _constants.GetNumber("unlock_shop_card_level_cap_linear_increase");
            float minLevelIncrementExponential = _constants.GetNumber("unlock_shop_card_level_cap_exponential_increase");

            // The level provider is taken from the service locator on every call.
            int playerLevel = ServiceLocator.Instance.GetService<IUserLevelProvider>().Level.Level;

            // Gap steps are ceil((MinLevel - level) / cap); the steps times the linear factor, at
            // least 1, are raised to the exponential power and added to the base, then truncated
            // to int. Base 10, cap 5, linear 2, power 2, MinLevel 20, level 8: 12/5 = 2.4, rounded
            // up to 3, times 2 is 6, 6² = 36, total 46. A player at or above MinLevel gets a
            // non-positive step count, so the surcharge is 1 and the result is the base plus 1.
            return new VOPrice(0, (int)(UnlockCardPrice.Price + Math.Pow(Math.Max(Math.Ceiling((card.Price.MinLevel - playerLevel) / minLevelLimit) * minLevelIncrementLinear, 1), minLevelIncrementExponential)), UnlockCardPrice.Currency, card.Price.MinLevel);
        }

        /// <summary>
        /// Marks the catalogue's own instance, not the object passed in, so the catalogue and its
        /// readers see the change.
        /// </summary>
        public void UnlockCard(ICard newCard)
        {
            ICard card = GetCard(newCard.Id);
            // The setter is found by reflection on the runtime type, so that type must have a
            // public ManuallyUnlocked property with a public setter; otherwise the lookup returns
            // null and Invoke throws.
            card.GetType()
                      .GetProperty("ManuallyUnlocked")
                      .GetSetMethod()
                      .Invoke(card, new object[] { true });

            // The change message carries the card with two zero values.
            _bus.Publish(new UserCardChangedMessage(this, card, 0, 0));
        }

        /// <summary>
        /// Maps a task type and its parameters to a task, or returns null when no branch matches.
        /// In the card-based types param[1] is a card type name and param[2] is a category id, a
        /// rarity or an object type name; buildcard takes a card id in param[1], and
        /// animalsinenclosure an animal type name. Type matching is exact and case-sensitive.
        /// </summary>
        public ITask CreateTask(string taskType, string[] param, float startCount, float startProgress, float target)
        {
            if (_factoryManager == null)
            {
                _factoryManager = ServiceLocator.Instance.GetService<IFactoryManager>();
            }

            if (_instanceManager == null)
            {
                _instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
            }

            ITask task = null;

            // For animals and enclosures, "build" pairs a trigger with a progress object that
            // counts entities of the category in the player's own park, so the task can start from
            // the current state.
            if (taskType.Equals("build"))
            {
                // Parsed before the card type is checked, so a non-numeric param[2] throws for
                // every card type of this task.
                var categoryId = int.Parse(param[2]);
                var cardType = CardUtils.ConvertToCardType(param[1]);

                if (cardType == CardType.Animal)
                {
                    task = new CountingTask(target, startCount, startProgress, new BuildAnimalProgress(_instanceManager.Own.EntityManager, categoryId));
                    task.AddTrigger(new BuildAnimalTaskTrigger(_bus, categoryId));
                }
                else if (cardType == CardType.Enclosure)
                {
                    task = new CountingTask(target, startCount, startProgress, new BuildEnclosureProgress(_instanceManager.Own.EntityManager, categoryId));
                    task.AddTrigger(new BuildEnclosureTaskTrigger(_bus, categoryId));
                }
                else if (cardType == CardType.Decoration)
                {
                    // Decorations get a plain Task, with the trigger keyed by the parsed id; if
                    // the id does not parse, no task is made.
                    int itemId;
                    bool isDecoration = int.TryParse(param[2], out itemId);
                    if (isDecoration)
                    {
                        task = new Task(target, startCount, startProgress);

                        task.AddTrigger(new BuildDecorationTaskTrigger(_bus, itemId));
                    }
                }
            }
            else if (taskType.Equals("buildtype"))
            {
                // Every card type yields a task here: five types have their own triggers, and any
                // other type falls back to the generic trigger, which receives the card type.
                var cardType = CardUtils.ConvertToCardType(param[1]);
                if (cardType == CardType.Building)
                {
                    task = new Task(target, startCount, startProgress);
                    task.AddTrigger(new BuildBuildingTypeTaskTrigger(_bus, param[2]));
                }
                else if (cardType == CardType.Decoration)
                {
                    task = new Task(target, startCount, startProgress);
                    task.AddTrigger(new BuildDecorationTypeTaskTrigger(_bus, param[2]));
                }
                else if (cardType == CardType.Enclosure_Object)
                {
                    task = new Task(target, startCount, startProgress);
                    task.AddTrigger(new BuildEnclosureObjectTypeTrigger(_bus, param[2]));
                }
                else if (cardType == CardType.Enclosure)
                {
                    task = new Task(target, startCount, startProgress);
                    task.AddTrigger(new BuildEnclosureTypeTrigger(_bus, param[2]));
                }
                else if (cardType == CardType.Animal)
                {
                    task = new Task(target, startCount, startProgress);
                    task.AddTrigger(new BuildAnimalTypeTaskTrigger(_bus, param[2]));
                }
                else
                {
                    // Covers every card type not matched above, Unknown included.
                    task = new Task(target, startCount, startProgress);
                    task.AddTrigger(new BuildTypeTaskTrigger(_bus, cardType, param[2]));
                }
            }
            else if (taskType.Equals("buildcard"))
            {
                // param[1] must be an integer card id, or int.Parse throws.
                task = new Task(target, startCount, startProgress);
                task.AddTrigger(new BuildCardTaskTrigger(_bus, int.Parse(param[1])));
            }
            else if (taskType.Equals("finishtype"))
            {
                // Only buildings are supported; any other card type returns null.
                var cardType = CardUtils.ConvertToCardType(param[1]);
                if (cardType == CardType.Building)
                {
                    task = new Task(target, startCount, startProgress);
                    task.AddTrigger(new FinishBuildingTypeTaskTrigger(_bus, param[2]));
                }
            }
            else if (taskType.Equals("buildnew"))
            {
                // "buildnew" progress objects get the factory manager as well as the entity
                // manager, and most triggers differ from those of "build".
                var cardType = CardUtils.ConvertToCardType(param[1]);

                if (cardType == CardType.Animal)
                {
                    int categoryId;
                    // A numeric param[2] is an enclosure category id; anything else is read as a
                    // rarity name.
                    bool tryParseResult = int.TryParse(param[2], out categoryId);

                    if (tryParseResult)
                    {
                        task = new CountingTask(target, startCount, startProgress, new BuildNewAnimalByCategoryProgress(_factoryManager, _instanceManager.Own.EntityManager, categoryId));
                        task.AddTrigger(new BuildAnimalByEnclosureCategoryTaskTrigger(_bus, categoryId));
                    }
                    else
                    {
                        // Rarity progress also gets this manager, to look up the rarity of cards.
                        CardRarity rarity = CardUtils.ConvertToRarity(param[2]);
                        task = new CountingTask(target, startCount, startProgress,
                            new BuildNewAnimalByRarityProgress(_factoryManager, _instanceManager.Own.EntityManager, this, rarity));
                        task.AddTrigger(new BuildAnimalByRarityTaskTrigger(_bus, rarity));
                    }
                }
                else if (cardType == CardType.Enclosure)
                {
                    // Enclosures reuse the same trigger as "build", but with a progress object for
                    // newly built enclosures.
                    var categoryId = int.Parse(param[2]);
                    task = new CountingTask(target, startCount, startProgress, new BuildNewEnclosureByCategoryProgress(_instanceManager.Own.EntityManager, categoryId));
                    task.AddTrigger(new BuildEnclosureTaskTrigger(_bus, categoryId));
                }
                else if (cardType == CardType.Decoration)
                {
                    // The progress checks decoration entities by card category through this
                    // manager; the trigger gets false as its third argument.
                    var categoryId = int.Parse(param[2]);
                    task = new CountingTask(target, startCount, startProgress, new BuildNewEntityByCardCategoryProgress(_instanceManager.Own.EntityManager, this, categoryId, GameEntityTypeZoo.DECORATIONS));
                    task.AddTrigger(new BuildDecorationTaskTrigger(_bus, categoryId, false));
                }
            }
            else if (taskType.Equals("buildnewtype"))
            {
                // Only buildings and decorations are handled; other types return null.
                var cardType = CardUtils.ConvertToCardType(param[1]);
                if (cardType == CardType.Building)
                {
                    task = new CountingTask(target, startCount, startProgress, new BuildNewBuildingProgress(_instanceManager.Own.EntityManager, param[2]));
                    task.AddTrigger(new BuildBuildingTypeTaskTrigger(_bus, param[2], false));
                }
                else if (cardType == CardType.Decoration)
                {
                    task = new CountingTask(target, startCount, startProgress, new BuildNewDecorationProgress(_instanceManager.Own.EntityManager, param[2]));
                    task.AddTrigger(new BuildDecorationTypeTaskTrigger(_bus, param[2], false));
                }
            }

            // A separate check after the chain; the task type strings differ, so at most one
            // branch ever builds a task.
            if (taskType.Equals("animalsinenclosure"))
            {
                task = new CountingTask(target, startCount, startProgress, new HaveAnimalsInEnclosureProgress(_instanceManager.Own.EntityManager, param[1]));
                task.AddTrigger(new BuildAnimalTypeTaskTrigger(_bus, param[1], false));
            }

            return task;
        }

        /// <summary>
        /// Builds an action that opens the shop window on a card filter (and optionally one card)
        /// fitting the task. It uses the same parameter layout as CreateTask and returns null for
        /// unknown task types.
        /// </summary>
        public ITaskAction CreateTaskAction(string taskType, string[] param)
        {
            Navigate doAction = null;

            ITaskAction taskAction = null;

            if (_factoryManager == null)
            {
                _factoryManager = ServiceLocator.Instance.GetService<IFactoryManager>();
            }

            if (_instanceManager == null)
            {
                _instanceManager = ServiceLocator.Instance.GetService<IInstanceManager>();
            }

            // When param[2] is numeric, it is used as the category and no card is selected.
            if (taskType.Equals("build") || taskType.Equals("buildnew"))
            {
                var cardType = CardUtils.ConvertToCardType(param[1]);
                ShopWindowAction action = null;

                int category;
                bool tryParseResult = int.TryParse(param[2], out category);
                int cardId = 0;
                
                // On a failed TryParse, category is 0; a rarity parameter then takes its category
                // and id from the first shop card of that rarity, and both stay 0 when there is
                // none.
                if (!tryParseResult)
                {
                    var rarity = CardUtils.ConvertToRarity(param[2]);
                    ICard card = GetShopCards().FirstOrDefault(each => each.rarity == rarity );

                    if (card != null)
                    {
                        category = card.category;
                        cardId = card.Id;
                    }
                }

                // The filter's card type comes from param[1] even when a rarity matched a card of
                // another type.
                action = new ShopWindowAction
                {
                    Filter = new CardFilter(cardType, category),
                    CardId = cardId
                };

                doAction = new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action);
            }
            else if (taskType.Equals("buildtype") || taskType.Equals("finishtype") || taskType.Equals("buildnewtype"))
            {
                // Resolves the object type name in param[2] to a card id through the factory
                // templates, matching each card type on its own template field.
                var cardType = CardUtils.ConvertToCardType(param[1]);
                var cardId = 0;

                VOParkObjectTemplate template = null;

                // Card types without a branch here keep template null and so card id 0.
                if (cardType == CardType.Building)
                {
                    template = _factoryManager.GetFactory<BuildingFactory>()
                        .Templates.GetTemplates().FirstOrDefault(each => each.building_type == param[2]);
                }
                else if (cardType == CardType.Decoration)
                {
                    template = _factoryManager.GetFactory<DecorationFactory>()
                        .Templates.GetTemplates().FirstOrDefault(each => each.decoration_type == param[2]);
                }
                else if (cardType == CardType.Enclosure_Object)
                {
                    template = _factoryManager.GetFactory<EnclosureObjectFactory>()
                        .Templates.GetTemplates().FirstOrDefault(each => each.enclosure_object_type == param[2]);
                }
                else if (cardType == CardType.Enclosure)
                {
                    template = _factoryManager.GetFactory<EnclosureFactory>()
                        .Templates.GetTemplates().FirstOrDefault(each => each.game_object_type == param[2]);
                }
                else if (cardType == CardType.Animal)
                {
                    template = _factoryManager.GetFactory<AnimalFactory>()
                        .Templates.GetTemplates().FirstOrDefault(each => each.game_object_type == param[2]);
                }

                if (template != null)
                {
                    cardId = template.card_id;
                }

                // GetCard(0) usually finds no card, and then the filter category falls back to 0.
                ICard card = GetCard(cardId);

                var action = new ShopWindowAction
                {
                    Filter = new CardFilter(cardType, card != null ? card.category : 0),
                    CardId = cardId
                };

                doAction = new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action);
            }
            else if (taskType.Equals("buildcard"))
            {
                // A card id not in the catalogue gives an Unknown filter with category 0 and no
                // selected card.
                ICard card = GetCard(int.Parse(param[1]));
                var action = new ShopWindowAction
                {
                    Filter = new CardFilter(card != null ? card.type : CardType.Unknown, card != null ? card.category : 0),
                    CardId = card != null ? card.Id : 0
                };

                doAction = new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action);
            }
            else if (taskType.Equals("animalsinenclosure"))
            {
                ICard card = null;
                // The animal type name in param[1] is resolved through the animal templates, then
                // to a catalogue card.
                VOAnimalsTemplate template = _factoryManager.GetFactory<AnimalFactory>()
                    .Templates.GetTemplates().FirstOrDefault(each => each.game_object_type == param[1]);
                if (template != null) 
                {
                    card = GetCard(template.card_id);
                }

                var action = new ShopWindowAction
                {
                    Filter = new CardFilter(card != null ? card.type : CardType.Unknown, card != null ? card.category : 0),
                    CardId = card != null ? card.Id : 0
                };

                doAction = new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action);
            }

            // Every matched branch sets doAction, so only an unknown task type returns null.
            if (doAction != null)
            {
                taskAction = new NavigateTaskAction(doAction, _bus);
            }

            return taskAction;
        }

        /// <summary>
        /// Sets the task's icon provider from the same parameters, preferring a specific card
        /// image. In some cases it leaves IconProvider untouched, such as a rarity with no shop
        /// card or a missing animal template.
        /// </summary>
        public void CreateImageProvider(ITask iTask, string taskType, string[] param)
        {
            if (taskType.Equals("build") || taskType.Equals("buildnew"))
            {
                int category;
                bool tryParseResult = int.TryParse(param[2], out category);

                // Non-numeric param[2] is a rarity, and the icon comes from the first shop card
                // with that rarity.
                if (!tryParseResult)
                {
                    var rarity = CardUtils.ConvertToRarity(param[2]);
                    ICard card = GetShopCards().FirstOrDefault(each => each.rarity == rarity);

                    if (card != null)
                    {
                        iTask.IconProvider = new TaskCardImageProvider(card.Id, this);
                    }
                }
                else
                {
                    var cardType = CardUtils.ConvertToCardType(param[1]);

                    // The category is parsed again for each card that is tested; the first shop
                    // card of that type and category supplies the icon.
                    ICard card = GetShopCards().FirstOrDefault(each => each.type == cardType && each.category == int.Parse(param[2]));

                    if (card != null)
                    {
                        iTask.IconProvider = new TaskCardImageProvider(card.Id, this);
                    }
                    else
                    {
                        //there should be no other cards, but only categories sold in the shop. These tasks are broken, so we should fallback to category icons
                        //we need to look up the icon name by card type
                        switch (cardType)
                        {
                            case CardType.Animal:
                                iTask.IconProvider = new TaskIconImageProvider("species");
                                break;
                            case CardType.Enclosure:
                                iTask.IconProvider = new TaskIconImageProvider("enclosure");
                                break;
                            case CardType.Decoration:
                                iTask.IconProvider = new TaskIconImageProvider("flowers");
                                break;
                        }
                    }
                }
            }
            else if (taskType.Equals("buildtype") || taskType.Equals("finishtype") || taskType.Equals("buildnewtype"))
            {
                // The id may be 0 when no template matches; a card image provider is made with it
                // anyway.
                var cardType = CardUtils.ConvertToCardType(param[1]);
                iTask.IconProvider = new TaskCardImageProvider(GetCardIdByCardTypeAndName(cardType, param[2]), this);
            }
            else if (taskType.Equals("buildcard"))
            {
                // param[1] is the card id and must parse as an integer.
                iTask.IconProvider = new TaskCardImageProvider(int.Parse(param[1]), this);
            }
            else if (taskType.Equals("animalsinenclosure"))
            {
                // Needs _factoryManager to be already resolved.
                VOAnimalsTemplate template = _factoryManager.GetFactory<AnimalFactory>()
                    .Templates.GetTemplates().FirstOrDefault(each => each.game_object_type == param[1]);
                if (template != null)
                {
                    iTask.IconProvider = new TaskCardImageProvider(template.card_id, this);
                }
            }
        }

        /// <summary>
        /// Returns the card id of the first template whose type field matches the name, or 0 when
        /// none matches or the card type has no branch.
        /// </summary>
        private int GetCardIdByCardTypeAndName(CardType cardType, string name)
        {
            int cardId = 0;
            VOParkObjectTemplate template = null;

            if (cardType == CardType.Building)
            {
                template = _factoryManager.GetFactory<BuildingFactory>().Templates.GetTemplates()
                    .FirstOrDefault(each => each.building_type == name);
            }
            else if (cardType == CardType.Decoration)
            {
                template = _factoryManager.GetFactory<DecorationFactory>().Templates.GetTemplates()
                    .FirstOrDefault(each => each.decoration_type == name);
            }
            else if (cardType == CardType.Enclosure_Object)
            {
                template = _factoryManager.GetFactory<EnclosureObjectFactory>().Templates.GetTemplates()
                    .FirstOrDefault(each => each.enclosure_object_type == name);
                // Enclosure objects get a second try on game_object_type when
                // enclosure_object_type has no match. The shop lookup in CreateTaskAction does not
                // make this second try.
                if (template == null)
                {
                    template = _factoryManager.GetFactory<EnclosureObjectFactory>().Templates.GetTemplates()
                        .FirstOrDefault(each => each.game_object_type == name);
                }
            }
            else if (cardType == CardType.Enclosure)
            {
                template = _factoryManager.GetFactory<EnclosureFactory>().Templates.GetTemplates()
                    .FirstOrDefault(each => each.game_object_type == name);
            }
            else if (cardType == CardType.Animal)
            {
                template = _factoryManager.GetFactory<AnimalFactory>().Templates.GetTemplates()
                    .FirstOrDefault(each => each.game_object_type == name);
            }

            // Without a template the initial 0 is returned.
            if (template != null)
            {
                cardId = template.card_id;
            }

            return cardId;
        }
    }
}
