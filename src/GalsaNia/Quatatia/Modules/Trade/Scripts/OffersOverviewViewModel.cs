/*
 * Browses trade offers. The user sets a filter method, a card-type filter and a name text.
 * UpdateOffers turns these into two lists of card IDs through ICardPartManager and asks
 * CardPartTradeManager to refresh its offers. A TradeOffersChangedMessage then makes FilterOffers
 * rebuild the grid, with one TradeOfferEntry per offer. Filter changes go through UpdateAssync,
 * which runs at most one update per FilterRefreshTime seconds and drops calls that arrive while
 * one is waiting. Selecting an offer enables the accept button, and accepting is delegated to
 * TradeWindow.
 */
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.CardParts;
using GalsaNia.Quatatia.Modules.Trade.Messages;
using GalsaNia.Quatatia.Modules.Trade.Payment;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Quatatia.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
    public class OffersOverviewViewModel : ViewModelBehavior
    {
        /// <summary>
        /// Minimum real-time seconds between two throttled updates in UpdateAssync.
        /// </summary>
        private const int FilterRefreshTime = 5;

        public UIInput TextFilterLabel;
        private ILocalization _loca;
        private ITradeManager<ICard> _trade;
        public UIButton AcceptOfferButton;
        public UIGrid ContentGrid;
        public GameObject TradeOfferPrefab;
        public GameObject TypeFilterList;
        public GameObject FilterMethodList;
        public UILabel MethodFilterButtonLabel;
        public GameObject NoOffersLabel;
        public GameObject LoadingAnimation;
        public UIToggle[] TypeFilterToggles;

        private List<GameObject> contentList;
        /// <summary>
        /// Stays null until a type filter is picked; it is passed to FilterCards as the type
        /// restriction.
        /// </summary>
        private List<CardType> typeFilter;
        private VOTradeOffer<ICard> selectedOffer;
        private OfferFilterMethodComponent.FilterMethods currentFilterMethod;
        /// <summary>
        /// Set while FilterOffers runs; change messages that arrive during a rebuild are ignored,
        /// not queued.
        /// </summary>
        private bool buildContentInProgress;
        public UISprite TypeFilterSprite;

        private bool onFiltersChanged;
        /// <summary>
        /// While set, UpdateAssync calls return at once without queuing another update.
        /// </summary>
        private bool updateInProgress;
        /// <summary>
        /// Starts at 0, so the first throttled update waits until realtimeSinceStartup reaches 5.
        /// </summary>
        private float lastUpdateTime;

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        protected override void DeInit()
        {
            base.DeInit();
            // Coroutines stop when the object is deactivated, so their in-progress flags are cleared here.
            buildContentInProgress = false;
            updateInProgress = false;
        }

        protected override void registerServices()
        {
            base.registerServices();
            _trade = _serviceLocator.GetService<ITradeManager<ICard>>();
            _loca = _serviceLocator.GetService<ILocalization>();
        }

        protected override void Init()
        {
            base.Init();
            LoadingAnimation.SetActive(false);
            // Accepted trades and successful accept payments both trigger a new unthrottled
            // refresh.
            AddSubscribtionForCleanup(_bus.Subscribe<TradeOffersChangedMessage>(OnTradeOffersChanged));
            AddSubscribtionForCleanup(_bus.Subscribe<TradeOfferAcceptedMessage>(OnOfferAccepted));
            AddSubscribtionForCleanup(_bus.Subscribe<PaymentSuccessMessage<AcceptTradeOfferResponse>>(OnTradeSuccess));
            InitValues();

            // Init refreshes directly, bypassing the UpdateAssync throttle and leaving
            // lastUpdateTime unchanged.
            RefreshOffers();
            CheckButtonsEnabled();
        }

        private void InitValues()
        {
            currentFilterMethod = OfferFilterMethodComponent.FilterMethods.Request;
            MethodFilterButtonLabel.text = Loca.Get("trade_filter_requests");
            TradeWindow.Instance.ResetFilterToggles(TypeFilterToggles);
            TextFilterLabel.value = string.Empty;
            TextFilterLabel.label.text = string.Empty;
            TypeFilterSprite.spriteName = "icon_filter_grey";
            FilterMethodList.SetActive(false);
            // The type filter list is hidden three frames later, not at once.
            StartCoroutine(DelayedDisableFilterList());
        }

        private void OnTradeSuccess(PaymentSuccessMessage<AcceptTradeOfferResponse> req)
        {
            RefreshOffers();
        }

        private void OnOfferAccepted(TradeOfferAcceptedMessage req)
        {
            RefreshOffers();
        }

        /// <summary>
        /// Public entry point that calls UpdateOffers immediately, with no throttling.
        /// </summary>
        public void RefreshOffers()
        {
            UpdateOffers();
        }

        private void CheckButtonsEnabled()
        {
            AcceptOfferButton.isEnabled = (selectedOffer != null);
        }

        private void OnTradeOffersChanged(TradeOffersChangedMessage message)
        {
            StartOffersFilter();
        }

        public void OfferSelected(VOTradeOffer<ICard> selected)
        {
            selectedOffer = selected;
            // Every object under the grid that has a Select method gets the chosen offer; objects
            // without one are skipped.
            ContentGrid.BroadcastMessage("Select", selected, SendMessageOptions.DontRequireReceiver);
            CheckButtonsEnabled();
        }               

        private void StartOffersFilter()
        {
            // A rebuild already running makes this call a no-op.
            if (buildContentInProgress)
            {
                return;
            }
            buildContentInProgress = true;
            StartCoroutine(FilterOffers());
        }

        private IEnumerator  FilterOffers()
        {
            // The selection is cleared because the rows that held it are about to be destroyed.
            selectedOffer = null;
            LoadingAnimation.SetActive(true);
            CheckButtonsEnabled();
            if (contentList == null)
            {
                contentList = new List<GameObject>();
            }

            //remove list entries
            foreach (var entry in contentList)
            {
                Destroy(entry);
            }

            ContentGrid.repositionNow = true;

            // Waits for the deferred Destroy calls and the grid reposition before clearing and
            // refilling the list.
            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            contentList.Clear();

            // With a null offer collection no rows are built, so NoOffersLabel is shown.
            if (_trade.Offers != null)
            {
                foreach (var offer in _trade.Offers)
                {
                    GameObject go = Instantiate(TradeOfferPrefab) as GameObject;
                    go.name = "Offer";
                    go.transform.SetParent(ContentGrid.transform);
                    go.transform.localScale = Vector3.one;
                    contentList.Add(go);
                    go.GetComponent<TradeOfferEntry>().Offer = offer;
                    // Each entry gets a reference back to this view model.
                    go.GetComponent<TradeOfferEntry>().BaseWindow = this;
                }
            }

            NoOffersLabel.SetActive(contentList.Count == 0);

            ContentGrid.repositionNow = true;
            LoadingAnimation.SetActive(false);
            var scrollView = ContentGrid.transform.transform.parent.GetComponent<UIScrollView>();

            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForEndOfFrame();
            }

            // Zero puts the scrollbar back at the top once the grid has laid out.
            scrollView.verticalScrollBar.value = 0;
            scrollView.UpdateScrollbars();
            // Cleared only when the coroutine finishes; if the object is deactivated midway,
            // DeInit clears it instead.
            buildContentInProgress = false;
            yield return null;
        }

        public void OnUpdateOffers()
        {
            StartCoroutine(UpdateAssync());
            
        }

        /// <summary>
        /// Builds two card ID lists, A and B, from the current filters and asks the trade manager
        /// to refresh offers for them. Offers themselves arrive later through
        /// TradeOffersChangedMessage.
        /// </summary>
        private void UpdateOffers()
        {
            var cardsIDsA = new List<int>();
            var cardIDsB = new List<int>();
            IEnumerable<ICard> cardsA = null;
            IEnumerable<ICard> cardsB = null;

            var nameString = string.Empty;
            if (TextFilterLabel.value != null)
            {
                nameString = TextFilterLabel.value;
            }

            // In the Offer modes, A is every card and B carries the type and name filters. In the
            // Request modes, A carries the filters with the third argument true, and B is every
            // card.
            switch (currentFilterMethod)
            {
                case OfferFilterMethodComponent.FilterMethods.Offer:
                    cardsA = ServiceLocator.Instance.GetService<ICardPartManager>().FilterCards(CardRarity.All, null, false, string.Empty, true);
                    cardsB = ServiceLocator.Instance.GetService<ICardPartManager>().FilterCards(CardRarity.All, typeFilter, false, nameString,true);
                    break;
                case OfferFilterMethodComponent.FilterMethods.Request:
                    cardsA = ServiceLocator.Instance.GetService<ICardPartManager>().FilterCards(CardRarity.All, typeFilter, true, nameString,true);
                    cardsB = ServiceLocator.Instance.GetService<ICardPartManager>().FilterCards(CardRarity.All, null, false, string.Empty, true);
                    break;
                case OfferFilterMethodComponent.FilterMethods.FriendsOffer:
                    cardsA = ServiceLocator.Instance.GetService<ICardPartManager>().FilterCards(CardRarity.All, null, false,string.Empty, true);
                    cardsB = ServiceLocator.Instance.GetService<ICardPartManager>().FilterCards(CardRarity.All, typeFilter, false, nameString, true);
                    break;
                case OfferFilterMethodComponent.FilterMethods.FriendsRequest:
                    cardsA = ServiceLocator.Instance.GetService<ICardPartManager>().FilterCards(CardRarity.All, typeFilter, true, nameString, true);
                    cardsB = ServiceLocator.Instance.GetService<ICardPartManager>().FilterCards(CardRarity.All, null, false, string.Empty, true);
                    break;
            }

            // Skips the server request when a name is typed in a Request mode and A is empty, or
            // when B is empty in an Offer mode, even with no name. For example, Request mode with
            // a name matching nothing clears the grid and shows NoOffersLabel.
            if ((!string.IsNullOrEmpty(nameString) && (currentFilterMethod == OfferFilterMethodComponent.FilterMethods.FriendsRequest || currentFilterMethod == OfferFilterMethodComponent.FilterMethods.Request) && !cardsA.Any()) || ((currentFilterMethod == OfferFilterMethodComponent.FilterMethods.FriendsOffer || currentFilterMethod == OfferFilterMethodComponent.FilterMethods.Offer) && !cardsB.Any()))
            {
                selectedOffer = null;
                CheckButtonsEnabled();
                if (contentList == null)
                {
                    contentList = new List<GameObject>();
                }

                //remove list entries
                foreach (var entry in contentList)
                {
                    Destroy(entry);
                }

                ContentGrid.repositionNow = true;
                NoOffersLabel.SetActive(true);
                return;
            }

            foreach (var card in cardsA)
            {
                cardsIDsA.Add(card.Id);
            }

            foreach (var card in cardsB)
            {
                cardIDsB.Add(card.Id);
            }

            // The non-friend modes pass true as the third argument; the friend modes pass false
            // and an extra true. The default case matches the non-friend form.
            switch (currentFilterMethod)
            {
                case OfferFilterMethodComponent.FilterMethods.Offer:
                    (_trade as CardPartTradeManager).RefreshOffers(cardsIDsA, cardIDsB, true);
                    break;
                case OfferFilterMethodComponent.FilterMethods.Request:
                    (_trade as CardPartTradeManager).RefreshOffers(cardsIDsA, cardIDsB, true);
                    break;
                case OfferFilterMethodComponent.FilterMethods.FriendsOffer:
                    (_trade as CardPartTradeManager).RefreshOffers(cardsIDsA, cardIDsB, false, true);
                    break;
                case OfferFilterMethodComponent.FilterMethods.FriendsRequest:
                    (_trade as CardPartTradeManager).RefreshOffers(cardsIDsA, cardIDsB, false, true);
                    break;
                default:
                    (_trade as CardPartTradeManager).RefreshOffers(cardsIDsA, cardIDsB, true);
                    break;
            }
        }

        public void OnAcceptOffer()
        {
            // Does nothing until an offer has been selected.
            if (selectedOffer != null)
            {
                TradeWindow.Instance.AcceptOffer(selectedOffer);
            }
        }

        public void FilterByCardTypeComponent(CardConfigurationComponent types, UISprite filterIcon)
        {
            TypeFilterSprite.spriteName = filterIcon.spriteName;
            // The card types are copied into a new list, so later changes to the component's
            // CardTypes do not affect the filter.
            typeFilter = new List<CardType>(types.CardTypes);
            // The update is throttled, and the type list closes three frames later.
            StartCoroutine(UpdateAssync());
            StartCoroutine(DelayedDisableFilterList());
        }

        private IEnumerator DelayedDisableFilterList()
        {
            // The list stays visible for three end-of-frame waits before it is hidden.
            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForEndOfFrame();
            }
            TypeFilterList.SetActive(false);
        }

        public void OnToggleTypeFilter()
        {
            FilterMethodList.SetActive(false);
            // activeInHierarchy is false under an inactive parent, so the list would be switched
            // on in that case.
            TypeFilterList.SetActive(!TypeFilterList.activeInHierarchy);
        }

        public void OnToggleMethodFilter()
        {
            TypeFilterList.SetActive(false);
            FilterMethodList.SetActive(!FilterMethodList.activeInHierarchy);
        }

        public void OnChangeMethodFilter(OfferFilterMethodComponent filter, UILabel buttonText)
        {
            // The new method takes effect when the throttled update runs, since UpdateOffers reads
            // the fields at that time.
            currentFilterMethod = filter.CurrentFilter;
            MethodFilterButtonLabel.text = buttonText.text;
            StartCoroutine(UpdateAssync());
            FilterMethodList.SetActive(false);
        }

        /// <summary>
        /// Throttled update. With lastUpdateTime at 100, a call at 102 waits until 105 and then
        /// runs UpdateOffers. A second call at 103 sees updateInProgress and returns, yet its
        /// filter values are still used because UpdateOffers reads the fields when it runs.
        /// </summary>
        private IEnumerator UpdateAssync()
        {
            if (!updateInProgress)
            {
                updateInProgress = true;
                while (Time.realtimeSinceStartup - lastUpdateTime < FilterRefreshTime)
                {
                    yield return new WaitForEndOfFrame();
                }

                UpdateOffers();
                // The timestamp is taken after the update, so the next window counts from its
                // completion.
                lastUpdateTime = Time.realtimeSinceStartup;
                updateInProgress = false;
            }
            
            yield return null;
        }

        public void OnSubmitTextFilter()
        {
            // Submitting the name text goes through the same throttle as the other filters.
            StartCoroutine(UpdateAssync());
        }
    }
}
