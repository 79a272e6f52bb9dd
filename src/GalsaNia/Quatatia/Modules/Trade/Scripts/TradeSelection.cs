/*
 * Lets the player pick one of their own trade-eligible cards and one card to request, each from
 * its own grid with its own rarity and type filters. Every filter change starts a coroutine that
 * destroys that side's spawned items and waits a few frames. It then rebuilds the grid from the
 * card part manager's filtered cards, keeping only those flagged in_trade, and scrolls back to the
 * top. Filtering clears that side's selection, the two click handlers set it again, and
 * CheckButton enables the trade button only while both sides hold a card. Starting a trade opens a
 * partner popup whose OK callback passes both cards to TradeWindow.CreateTradeConfirm.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Core.DataBinding;
using UnityEngine;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Modules.CardParts.Scripts;
using GalsaNia.Quatatia.Modules.CardParts;

namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
    using C = System.Collections;

    public class TradeSelection : ViewModelBehavior
    {
        #region Fields
        public UIButton TradeButton;
        public GameObject OwnCardsPrefab;
        public GameObject RequestedCardsPrefab;
        public GameObject LoadingAnimationLeft;
        public GameObject LoadingAnimationRight;
        /// <summary>
        /// Filter panels indexed by position: 0 is own rarity, 1 requested rarity, 2 own type and 3
        /// requested type. The toggle handlers and DelayedDisableFilterList assume at least four
        /// entries in this order.
        /// </summary>
        public List<GameObject> CardFilterObjects;
        public UISprite TypeFilterSpriteOwn;
        public UISprite TypeFilterSpriteRequested;
        public UIGrid OwnCardsGrid;
        public UIGrid RequestedCardsGrid;
        /// <summary>
        /// These toggle arrays are reset through TradeWindow.ResetFilterToggles whenever
        /// ShowAllCards runs.
        /// </summary>
        public UIToggle[] RarityFilterOwnToggles;
        public UIToggle[] TypeFilterOwnToggles;
        public UIToggle[] RarityFilterRequestedToggles;
        public UIToggle[] TypeFilterRequestedToggles;

        // Liste zum Zerstören der CardItem-Objekte
        private List<GameObject> ownCardsContentList;
        /// <summary>
        /// Items spawned into each grid. Hide and the filter coroutines destroy them, but only the
        /// coroutines empty the list, after their frame wait.
        /// </summary>
        private List<GameObject> requestedCardsContentList;
        private ICardPartManager cardPartsManager;

        //Filter
        private CardRarity rarityFilterOwn;
        /// <summary>
        /// Rarity filters; 0 is the value set by ShowAllCards and by the "All" handlers.
        /// </summary>
        private CardRarity rarityFilterRequested;
        /// <summary>
        /// Type filters are null after ShowAllCards, otherwise a copy of the chosen component's
        /// CardTypes, so later edits to that component's list do not reach them.
        /// </summary>
        private List<CardType> typeFilterOwn;
        private List<CardType> typeFilterRequested;

        //Selected
        private ICard selectedCardOwn;
        /// <summary>
        /// Current pick per side; both must be non-null for the trade button to enable and for
        /// OnStartTrade to act.
        /// </summary>
        private ICard selectedCardRequested;
        #endregion

        #region Public Methods
        /// <summary>
        /// Shows this instance.
        /// </summary>
        public void Show()
        {
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides this instance.
        /// </summary>
        public void Hide()
        {
            // The list is created here if no filter run has made it yet, so Hide works even before
            // the first rebuild.
            if (this.ownCardsContentList == null)
            {
                this.ownCardsContentList = new List<GameObject>();
            }
            foreach (GameObject entry in this.ownCardsContentList)
            {
                Destroy(entry);
            }
            if (this.requestedCardsContentList == null)
            {
                this.requestedCardsContentList = new List<GameObject>();
            }
            foreach (GameObject entry in this.requestedCardsContentList)
            {
                Destroy(entry);
            }
            this.gameObject.SetActive(false);
        }
        #endregion

        #region Implementation of ViewModelBehavior
        protected override void Init()
        {
            base.Init();
            // Loading indicators start hidden; each filter coroutine switches its side's indicator
            // on while it rebuilds.
            this.LoadingAnimationLeft.SetActive(false);
            this.LoadingAnimationRight.SetActive(false);
            // The manager must be fetched before ShowAllCards, because both coroutines it starts
            // call FilterCards on it.
            this.cardPartsManager = _serviceLocator.GetService<ICardPartManager>();
            this.ShowAllCards();
        }
        #endregion

        /// <summary>
        /// Resets both sides to the unfiltered state (grey filter icons, rarity 0, type null,
        /// cleared toggles), then rebuilds both grids.
        /// </summary>
        private void ShowAllCards()
        {
            this.TypeFilterSpriteOwn.spriteName = "icon_filter_grey";
            this.TypeFilterSpriteRequested.spriteName = "icon_filter_grey";
            this.rarityFilterOwn = 0;
            this.rarityFilterRequested = 0;
            this.typeFilterOwn = null;
            this.typeFilterRequested = null;
            TradeWindow.Instance.ResetFilterToggles(RarityFilterOwnToggles);
            TradeWindow.Instance.ResetFilterToggles(TypeFilterOwnToggles);
            TradeWindow.Instance.ResetFilterToggles(RarityFilterRequestedToggles);
            TradeWindow.Instance.ResetFilterToggles(TypeFilterRequestedToggles);
            // StartCoroutine runs each coroutine up to its first yield at once, so both selections
            // are cleared and the trade button is disabled before this method returns.
            this.StartCoroutine(this.FilterOwnCards());
            this.StartCoroutine(this.FilterRequestedCards());
        }

        /// <summary>
        /// Called by UIPopuplist on Item Change for Filter for owned cards
        /// </summary>
        /// <param name="rarity">Rarity.</param>
        public void FilterByCardRarityComponentOwn(CardRarityFilterComponent rarity)
        {
            // Each filter handler stores the new criterion, rebuilds only its own side, and closes
            // the matching filter panel at the end of the frame.
            this.rarityFilterOwn = rarity.CardRarity;
            this.StartCoroutine(this.FilterOwnCards());
            this.StartCoroutine(this.DelayedDisableFilterList(0));
        }

        public void FilterByCardRarityComponentOwnAll()
        {
            this.rarityFilterOwn = 0;
            this.StartCoroutine(this.FilterOwnCards());
            this.StartCoroutine(this.DelayedDisableFilterList(0));
        }
        /// <summary>
        /// Called by UIPopuplist on Item Change for Filter for requested cards
        /// </summary>
        /// <param name="rarity">Rarity.</param>
        public void FilterByCardRarityComponentRequested(CardRarityFilterComponent rarity)
        {
            this.rarityFilterRequested = rarity.CardRarity;
            this.StartCoroutine(this.FilterRequestedCards());
            this.StartCoroutine(this.DelayedDisableFilterList(1));
        }

        public void FilterByCardRarityComponentRequestedAll()
        {
            this.rarityFilterRequested = 0;
            this.StartCoroutine(this.FilterRequestedCards());
            this.StartCoroutine(this.DelayedDisableFilterList(1));
        }

        /// <summary>
        /// Called by UIPopuplist on Item Change for Filter for owned cards
        /// </summary>
        /// <param name="types">Types.</param>
        public void FilterByCardTypeComponentOwn(CardConfigurationComponent types, UISprite filterIcon)
        {
            this.TypeFilterSpriteOwn.spriteName = filterIcon.spriteName;
            this.typeFilterOwn = new List<CardType>(types.CardTypes);
            this.StartCoroutine(this.FilterOwnCards());
            this.StartCoroutine(this.DelayedDisableFilterList(2));
        }
        /// <summary>
        /// Called by UIPopuplist on Item Change for Filter for requested cards
        /// </summary>
        /// <param name="types">Types.</param>
        public void FilterByCardTypeComponentRequested(CardConfigurationComponent types, UISprite filterIcon)
        {
            this.TypeFilterSpriteRequested.spriteName = filterIcon.spriteName;
            this.typeFilterRequested = new List<CardType>(types.CardTypes);
            this.StartCoroutine(this.FilterRequestedCards());
            this.StartCoroutine(this.DelayedDisableFilterList(3));
        }

        public void OnToggleLeftRarityFilter()
        {
            // Remembers whether this panel was open, closes every panel, then reopens this one
            // only if it had been closed, so a click toggles it and at most one panel stays open.
            // Example: panel 2 open, left rarity clicked, so all close and panel 0 opens.
            bool b = this.CardFilterObjects[0].activeInHierarchy;
            for (int i=0; i<this.CardFilterObjects.Count;i++)
            {
                this.CardFilterObjects[i].SetActive(false);
            }
            this.CardFilterObjects[0].SetActive(!b);
        }

        /// <summary>
        /// Same toggle pattern for index 1; the next two handlers use indices 2 and 3.
        /// </summary>
        public void OnToggleRightRarityFilter()
        {
            bool b = this.CardFilterObjects[1].activeInHierarchy;
            for (int i = 0; i < this.CardFilterObjects.Count; i++)
            {
                this.CardFilterObjects[i].SetActive(false);
            }
            this.CardFilterObjects[1].SetActive(!b);
        }

        public void OnToggleLeftTypeFilter()
        {
            bool b = this.CardFilterObjects[2].activeInHierarchy;
            for (int i = 0; i < this.CardFilterObjects.Count; i++)
            {
                this.CardFilterObjects[i].SetActive(false);
            }
            this.CardFilterObjects[2].SetActive(!b);
        }

        public void OnToggleRightTypeFilter()
        {
            bool b = this.CardFilterObjects[3].activeInHierarchy;
            for (int i = 0; i < this.CardFilterObjects.Count; i++)
            {
                this.CardFilterObjects[i].SetActive(false);
            }
            this.CardFilterObjects[3].SetActive(!b);
        }

        private C.IEnumerator FilterOwnCards()
        {
            this.LoadingAnimationLeft.SetActive(true);
            // Clearing the selection first disables the trade button while the grid is rebuilt, so
            // a card from the old list cannot be traded.
            this.selectedCardOwn = null;
            this.CheckButton();

            if (this.ownCardsContentList == null)
            {
                this.ownCardsContentList = new List<GameObject>();
            }
            foreach (GameObject entry in this.ownCardsContentList)
            {
                Destroy(entry);
            }
            this.OwnCardsGrid.repositionNow = true;
            // waiting for frame to destroy cards
            for (int i = 0; i < 3; i++)
            {
                // Destroy takes effect at the end of a frame; waiting three frames lets the old
                // items leave the grid before the list is cleared and new items are added.
                yield return new WaitForEndOfFrame();
            }
            this.ownCardsContentList.Clear();

            // filtered list cards
            IEnumerable<ICard> cards =
              this.cardPartsManager.FilterCards(this.rarityFilterOwn, this.typeFilterOwn, true, string.Empty, false);
            // Only cards flagged in_trade are listed, whatever the manager's filter returns.
            cards = cards.Where((each => each.in_trade));
            List<ICard> cardsList = new List<ICard>(cards);
            if (cards != null)
            {
                foreach (ICard cardPart in cardsList)
                {
                    GameObject go = Instantiate(this.OwnCardsPrefab);
                    go.transform.SetParent(this.OwnCardsGrid.transform);
                    // SetParent keeps world position and scale by default, so the local scale is
                    // reset to one to size each item for the grid.
                    go.transform.localScale = Vector3.one;
                    // Own-side items bind to CardPartDetailViewModel, the type CardPartSelected
                    // expects to find.
                    go.GetComponent<CardPartDetailViewModel>().Card = cardPart;
                    this.ownCardsContentList.Add(go);
                }
            }
            this.OwnCardsGrid.repositionNow = true;
            this.LoadingAnimationLeft.SetActive(false);
            // The scroll view is looked up on the grid's direct parent.
            UIScrollView scrollView = this.OwnCardsGrid.transform.parent.GetComponent<UIScrollView>();
            // waiting for frame
            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForEndOfFrame();
            }
            // After the grid has repositioned, the scrollbar is set to 0 so the list starts at its
            // top.
            scrollView.verticalScrollBar.value = 0.0f;
            scrollView.UpdateScrollbars();
            yield return null;
        }

        /// <summary>
        /// Mirrors FilterOwnCards for the requested side. It differs only in its filters, loading
        /// indicator, prefab, bound view model (CardPartSelectionViewModel) and the flags passed to
        /// FilterCards.
        /// </summary>
        private C.IEnumerator FilterRequestedCards()
        {
            this.LoadingAnimationRight.SetActive(true);
            this.selectedCardRequested = null;
            this.CheckButton();

            if (this.requestedCardsContentList == null)
            {
                this.requestedCardsContentList = new List<GameObject>();
            }
            foreach (GameObject entry in this.requestedCardsContentList)
            {
                Destroy(entry);
            }
            this.RequestedCardsGrid.repositionNow = true;
            // waiting for frame to destroy cards
            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForEndOfFrame();
            }
            this.requestedCardsContentList.Clear();

            // filtered list cards
            IEnumerable<ICard> cards =
                this.cardPartsManager.FilterCards(this.rarityFilterRequested, this.typeFilterRequested, false, string.Empty, true);
            cards = cards.Where((each => each.in_trade));
            List<ICard> cardsList = new List<ICard>(cards);
            if (cards != null)
            {
                foreach (ICard cardPart in cardsList)
                {
                    GameObject go = Instantiate(this.RequestedCardsPrefab);
                    go.transform.SetParent(this.RequestedCardsGrid.transform);
                    go.transform.localScale = Vector3.one;
                    go.GetComponent<CardPartSelectionViewModel>().Card = cardPart;
                    this.requestedCardsContentList.Add(go);
                }
            }
            this.RequestedCardsGrid.repositionNow = true;
            this.LoadingAnimationRight.SetActive(false);
            UIScrollView scrollView = this.RequestedCardsGrid.transform.parent.GetComponent<UIScrollView>();
            // waiting for frame
            for (int i = 0; i < 3; i++)
            {
                yield return new WaitForEndOfFrame();
            }
            scrollView.verticalScrollBar.value = 0.0f;
            scrollView.UpdateScrollbars();
            yield return null;

        }

        /// <summary>
        /// Waits until the end of the current frame, then hides the panel at listIndex (0 to 3, see
        /// CardFilterObjects).
        /// </summary>
        private C.IEnumerator DelayedDisableFilterList(int listIndex)
        {
            for (int i = 0; i < 1; i++)
            {
                yield return new WaitForEndOfFrame();
            }
            this.CardFilterObjects[listIndex].SetActive(false);
        }

        public void CardPartSelected(GameObject go)
        {
            // Resolves the clicked item's view model through its Binder; the object must come from
            // OwnCardsPrefab for the cast to yield a CardPartDetailViewModel.
            IViewModel viewModel = go.GetComponent<Binder>().GetViewModel();
            CardPartDetailViewModel cardPartViewModel = viewModel as CardPartDetailViewModel;
            this.selectedCardOwn = cardPartViewModel.Card;
            cardPartViewModel.Selected = true;
            this.CheckButton();
        }

        public void CardPartSelectedRequested(GameObject go)
        {
            // Same as CardPartSelected for the requested grid, whose items carry
            // CardPartSelectionViewModel.
            IViewModel viewModel = go.GetComponent<Binder>().GetViewModel();
            CardPartSelectionViewModel cardPartViewModel = viewModel as CardPartSelectionViewModel;
            this.selectedCardRequested = cardPartViewModel.Card;
            cardPartViewModel.Selected = true;
            this.CheckButton();
        }

        private void CheckButton()
        {
            // Example: with an own card picked and the requested side still null, the button stays
            // disabled until the second pick.
            this.TradeButton.isEnabled = (this.selectedCardRequested != null) && (this.selectedCardOwn != null);
        }

        public void OnStartTrade()
        {
            // This guard repeats CheckButton's condition, so a call with an incomplete selection
            // does nothing.
            if ((this.selectedCardRequested != null) && (this.selectedCardOwn != null))
            {
                // Publishes a popup request on the message bus for ChooseTradePartnerNotification,
                // with a single localized OK button wired to OnTradePartnerSelected.
                ServiceLocator.Instance.GetService<IMessageBus>().Publish<ShowPopupMessage>(new ShowPopupMessage(this,
                    new NotificationConfig(typeof(ChooseTradePartnerNotification),
                        new NotificationButton[] { new NotificationButton(Loca.Get("alert_button_ok"), OnTradePartnerSelected, string.Empty) }
                        , new StandardNotificationData())));
            }
        }

        private void OnTradePartnerSelected(INotification notification)
        {
            // Reads both selection fields at the moment OK is pressed and hands them to the trade
            // window's confirmation step.
            TradeWindow.Instance.CreateTradeConfirm(selectedCardOwn, selectedCardRequested);
        }

    }
}
