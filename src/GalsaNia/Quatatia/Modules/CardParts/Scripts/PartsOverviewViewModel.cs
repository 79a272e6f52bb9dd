/*
 * Lists the player's card parts in a grid, filtered by rarity and card type and sorted by how
 * close each card is to completion, and drives the redeem, complete and trash buttons for the one
 * selected card. Filter handlers and the message-bus events for a successful completion payment
 * and a redemption all funnel into the ShowCards coroutine. ShowCards clears the selection,
 * destroys the old grid items, rebuilds them from the part manager and scrolls back to the top.
 * The selection lives in selectedCard, and CheckButtonsEnabled has to run after it changes so the
 * buttons match it. Completing goes through a chain of confirmation popups before the part manager
 * is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.DataBinding;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.CardParts;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Cards.Scripts;
using GalsaNia.Quatatia.Modules.CardParts.Messages;
using GalsaNia.Quatatia.Modules.CardParts.Payment;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Modules.Trade.Scripts;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Quatatia.Services;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.CardParts.Scripts
{
    public class PartsOverviewViewModel : ViewModelBehavior
    {
        private CardRarityFilterComponent _currentFilter;
        private ILocalization _loca;
        private ICardPartManager _partManager;
        public UILabel AdvisorContent;
        public UILabel AdvisorTitle;
        public CardFilterList CardFilterList;
        public UIButton CompleteButton;
        public ToolTip CompleteButtonToolTip;
        public UIGrid ContentGrid;
        /// <summary>
        /// Grid items made by the last ShowCards run; created lazily on the first run and destroyed
        /// at the start of the next one.
        /// </summary>
        private List<GameObject> contentItems;
        public UIButton DeleteButton;
        public UISprite FilterButtonSprite;

        public OffersOverviewViewModel OffersOverview;

        public GameObject PartsOverviewContainer;
        /// <summary>
        /// Rarity passed to FilterCards; CardRarity.All is the reset value set by ShowAllCardParts
        /// and OnFilterCardsByRarityAll.
        /// </summary>
        private CardRarity rarityFilter;
        public UIButton RedeemButton;
        public ToolTip RedeemButtonToolTip;
        /// <summary>
        /// Null after every grid rebuild and set only by CardPartSelected; the button states,
        /// popups, redeem and trash all act on it.
        /// </summary>
        private ICard selectedCard;

        /// <summary>
        /// Card types passed to FilterCards; null in the reset state, otherwise a copy of the
        /// chosen configuration's types.
        /// </summary>
        private List<CardType> typeFilter;
        public GameObject ViewModelPrefab;
        public UILabel WindowTitle;


        /// <summary>
        /// Toggle groups that ShowAllCardParts resets through TradeWindow so the UI matches the
        /// cleared filters.
        /// </summary>
        public UIToggle[] RarityFilterToggles;
        public UIToggle[] TypeFilterToggles;

        protected override void registerServices()
        {
            base.registerServices();
            _partManager = _serviceLocator.GetService<ICardPartManager>();
            _loca = _serviceLocator.GetService<ILocalization>();
        }

        protected override void Init()
        {
            base.Init();

            // Each subscription is handed to AddSubscribtionForCleanup; a successful completion
            // payment and a redemption both trigger a full grid rebuild.
            AddSubscribtionForCleanup(
                _bus.Subscribe<PaymentSuccessMessage<CompleteCardPartsResponse>>(OnCardCompleted));

            AddSubscribtionForCleanup(_bus.Subscribe<CardRedeemedMessage>(OnCardRedeemed));
            AddSubscribtionForCleanup(_bus.Subscribe<CardPartPurchaseFailedMessage>(OnPurchaseFailed));

            ShowAllCardParts();
        }


        /// <summary>
        /// Re-running CheckButtonsEnabled re-enables the complete button that CompleteCard
        /// disabled, and the manager is asked to fetch the parts again.
        /// </summary>
        private void OnPurchaseFailed(CardPartPurchaseFailedMessage m)
        {
            CheckButtonsEnabled();
            _partManager.RetrieveCardParts();
        }


        /// <summary>
        /// Sorts by the share of required parts owned, highest first; e.g. 3 of 4 gives 0.75 and 1
        /// of 2 gives 0.5, so percentB.CompareTo(percentA) is negative and the 3-of-4 card comes
        /// first. The float cast matters because integer 3/4 would be 0.
        /// </summary>
        private int SortByCount(ICard a, ICard b)
        {
            var infoA = a.GetCardInfo<CardPartInfo>();
            var infoB = b.GetCardInfo<CardPartInfo>();

            var percentA = ((float)a.Count) / infoA.parts;
            var percentB = ((float)b.Count) / infoB.parts;

            return percentB.CompareTo(percentA);
        }

        /// <summary>
        /// Replaces only the type filter and keeps the current rarity filter; the filter button
        /// takes the chosen filter's icon.
        /// </summary>
        public void OnFilterCardsByConfigurationComponent(CardConfigurationComponent configCom, UISprite filterIcon)
        {
            FilterButtonSprite.spriteName = filterIcon.spriteName;

            typeFilter = new List<CardType>(configCom.CardTypes);
            // The filter list is hidden after three end-of-frame waits, while the grid rebuild
            // starts at once.
            StartCoroutine(DelayedDisableFilterList());

            StartCoroutine(ShowCards());
        }


        /// <summary>
        /// Replaces only the rarity filter; the type filter and the filter icon stay as they are.
        /// </summary>
        public void OnFilterCardsByRarity(CardRarityFilterComponent filter)
        {
            rarityFilter = filter.CardRarity;
            StartCoroutine(DelayedDisableFilterList());

            StartCoroutine(ShowCards());
        }

        private void SetFilterInitValues()
        {
            // CardRarity.All together with a null type filter is the "show everything" state,
            // the same state ShowAllCardParts sets.
            rarityFilter = CardRarity.All;
            typeFilter = null;
        }

        /// <summary>
        /// Resets only the rarity; the type filter and the filter icon are left unchanged.
        /// </summary>
        public void OnFilterCardsByRarityAll()
        {
            rarityFilter = CardRarity.All;
            StartCoroutine(DelayedDisableFilterList());

            StartCoroutine(ShowCards());
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void ShowFilter()
        {
            CardFilterList.gameObject.SetActive(!CardFilterList.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Does nothing without a selection, without part info or when min_parts is null. With
        /// enough parts it asks for confirmation, showing the price from the part manager.
        /// Otherwise it explains the minimum, e.g. min_parts 3 and Count 2 puts 3 in place of
        /// $amount.
        /// </summary>
        public void CompleteCard()
        {
            var info = selectedCard != null ? selectedCard.GetCardInfo<CardPartInfo>() : null;

            if (info != null && (info.min_parts != null && selectedCard.Count >= info.min_parts))
            {
                ServiceLocator.Instance.GetService<IMessageBus>()
                    .Publish(new ShowPopupMessage(this,
                        new NotificationConfig(
                            typeof(CompleteCardNotification),
                            new[]
                            {
                                new NotificationButton(Loca.Get("alert_button_yes"), OnYes, string.Empty),
                                new NotificationButton(Loca.Get("alert_button_no"), OnNo, string.Empty)
                            },
                            new StandardNotificationData
                            {
                                Card = selectedCard,
                                Price = _partManager.GetCompletePrice(selectedCard),
                                Title = Loca.Get("purchase_complete_card_parts_title"),
                                Content = Loca.Get("purchase_complete_card_parts_content")
                            }
                            )));
                // Blocks repeat clicks while the popup is open; CheckButtonsEnabled turns it back
                // on after a failure or a rebuild.
                CompleteButton.isEnabled = false;
            }
            else if (info != null && (info.min_parts != null && selectedCard.Count < info.min_parts))
            {
                _bus.Publish(new ShowPopupMessage(this,
                    new NotificationConfig(
                        typeof(StandardNotification),
                        new[]
                        {
                            new NotificationButton(_loca.GetString("alert_button_ok"),
                                null,
                                string.Empty),
                        },
                        new StandardNotificationData
                        {
                            Card = selectedCard,
                            Title = _loca.GetString("title_min_parts"),
                            Content = _loca.GetString("content_min_parts").Replace("$amount",
                                info.min_parts.ToString())
                        }
                        )));
            }
        }

        /// <summary>
        /// Opens a second popup that reuses the card and price from the closed notification's data.
        /// Its "no" button runs OnNo2, which starts CompleteCard again, and its "yes" button has no
        /// callback.
        /// </summary>
        private void OnPopupClosed(INotification not)
        {
            PopupManager.Instance.CloseCurrentPopup();

            ServiceLocator.Instance.GetService<IMessageBus>()
                .Publish(new ShowPopupMessage(this,
                    new NotificationConfig(
                        typeof(StandardNotification),
                        new[]
                        {
                            new NotificationButton(Loca.Get("alert_button_no"),
                                OnNo2, string.Empty),
                            new NotificationButton(Loca.Get("alert_button_yes"),
                                null,
                                string.Empty)
                        },
                        new StandardNotificationData
                        {
                            Card = ((not.GetData() as StandardNotificationData)).Card,
                            Price = (not.GetData() as StandardNotificationData).Price,
                            Title = Loca.Get("title_complete_card_2"),
                            Content = Loca.Get("label_complete_card_2")
                        }
                        )));
        }

        private void OnNo2(INotification not)
        {
            CompleteCard();
        }

        /// <summary>
        /// Closes the first popup instantly, then passes the same notification on so its data can
        /// be copied into the follow-up popup.
        /// </summary>
        private void OnNo(INotification not)
        {
            not.CloseInstant();
            OnPopupClosed(not);
        }

        /// <summary>
        /// Completes whatever selectedCard holds when the button is clicked, not the card stored in
        /// the popup data. The result is not used here; the screen updates through the bus
        /// subscriptions in Init.
        /// </summary>
        private void OnYes(INotification not)
        {
            PopupManager.Instance.CloseCurrentPopup();

            // single card purchase
            _partManager.CompleteCard(selectedCard);
        }


        public void RedeemCard()
        {
            // Disabled at once to block repeat redeems; the rebuild after a CardRedeemedMessage
            // clears the selection and leaves it disabled.
            RedeemButton.isEnabled = false;

            _partManager.RedeemCard(((ITradable)selectedCard).Id);
        }


        /// <summary>
        /// Swaps the parts panel for the offers panel and puts the offer texts into the shared
        /// advisor and window labels.
        /// </summary>
        public void ShowOffers()
        {
            OffersOverview.gameObject.SetActive(true);
            PartsOverviewContainer.SetActive(false);

            AdvisorTitle.text = _loca.GetString("trade_offer_headline");
            AdvisorContent.text = _loca.GetString("trade_offer_advisor_content2");
            WindowTitle.text = _loca.GetString("trade_offer_headline");
        }


        /// <summary>
        /// Full reset: both filters are cleared, the grey filter icon and the toggles are restored,
        /// and the grid is rebuilt.
        /// </summary>
        public void ShowAllCardParts()
        {
            typeFilter = null;
            rarityFilter = CardRarity.All;
            FilterButtonSprite.spriteName = "icon_filter_grey";

            TradeWindow.Instance.ResetFilterToggles(RarityFilterToggles);
            TradeWindow.Instance.ResetFilterToggles(TypeFilterToggles);

            StartCoroutine(ShowCards());
        }


        /// <summary>
        /// Every caller starts this as a new coroutine, so a rebuild always begins by dropping the
        /// selection and disabling the selection buttons.
        /// </summary>
        private IEnumerator ShowCards()
        {
            selectedCard = null;
            CheckButtonsEnabled();

            if (contentItems == null)
            {
                contentItems = new List<GameObject>();
            }

            foreach (var entry in contentItems)
            {
                Destroy(entry);
            }

            // Unity defers Destroy to the end of the frame, so the grid is repositioned and then
            // given three frames before the list is cleared and refilled.
            ContentGrid.repositionNow = true;

            for (int i = 0; i < 3; i++)
                yield return new WaitForEndOfFrame();

            contentItems.Clear();

            // Asks the part manager for cards that match the current rarity and type filters; the
            // extra arguments are fixed.
            var cards = _partManager.FilterCards(rarityFilter, typeFilter, true, string.Empty, false);

            var cardsList = new List<ICard>(cards);
            // Sorted into a copy so the order comes from SortByCount and not from the manager.
            cardsList.Sort(SortByCount);

            if (cards != null)
            {
                foreach (var cardPart in cardsList)
                {
                    // Each item is parented under the grid and its scale is reset to one, and its
                    // detail view model is given the card to show.
                    GameObject go = Instantiate(ViewModelPrefab);
                    go.transform.SetParent(ContentGrid.transform);
                    go.transform.localScale = Vector3.one;

                    var viewModel = go.GetComponent<CardPartDetailViewModel>();

                    viewModel.Card = cardPart;

                    contentItems.Add(go);
                }
            }

            // Repositioned again so the grid lays out the new items.
            ContentGrid.repositionNow = true;

            // The scroll view is expected on the grid's parent object.
            var scrollView = ContentGrid.transform.parent.GetComponent<UIScrollView>();
            for (int i = 0; i < 3; i++)
                yield return new WaitForEndOfFrame();

            // After waiting for layout, the vertical scroll bar is set back to 0 and the scroll
            // bars are refreshed.
            scrollView.verticalScrollBar.value = 0;
            scrollView.UpdateScrollbars();
            yield return null;
        }

        /// <summary>
        /// Called with the clicked grid item; its Binder gives the detail view model, whose card
        /// becomes the selection and is marked as selected.
        /// </summary>
        public void CardPartSelected(GameObject go)
        {
            var binder = go.GetComponent<Binder>();
            var viewModel = binder.GetViewModel() as CardPartDetailViewModel;

            selectedCard = viewModel.Card;

            viewModel.Selected = true;
            CheckButtonsEnabled();
        }

        /// <summary>
        /// With a selection, exactly one of redeem and complete is enabled: with parts 5, Count 5
        /// enables redeem and Count 3 enables complete. With no selection both are disabled.
        /// Complete can be enabled below min_parts; CompleteCard then shows the minimum-parts
        /// popup.
        /// </summary>
        private void CheckButtonsEnabled()
        {
            var info = selectedCard != null ? selectedCard.GetCardInfo<CardPartInfo>() : null;

            //button redeem
            if (info != null && selectedCard.Count >= info.parts)
            {
                RedeemButton.isEnabled = true;
                if (RedeemButtonToolTip != null)
                {
                    RedeemButtonToolTip.Text = Loca.Get("tt_trade_parts_overview_button_redeem");
                }
            }
            else
            {
                RedeemButton.isEnabled = false;
                if (RedeemButtonToolTip != null)
                {
                    RedeemButtonToolTip.Text = Loca.Get("tt_trade_parts_overview_button_redeem_disabled");
                }
            }


            //button complete
            if (info != null && selectedCard.Count < info.parts)
            {
                CompleteButton.isEnabled = true;
                if (CompleteButtonToolTip != null)
                {
                    CompleteButtonToolTip.Text = Loca.Get("tt_trade_parts_overview_button_complete");
                }
            }
            else
            {
                CompleteButton.isEnabled = false;
                // The disabled-complete tooltip names min_parts only when a card is selected; with
                // no selection it keeps its last text.
                if (CompleteButtonToolTip != null && info != null)
                {
                    CompleteButtonToolTip.Text = Loca.Get("tt_trade_parts_overview_button_complete_min_parts",
                        "minParts", "" + info.min_parts);
                }
            }

            //button delete
            DeleteButton.isEnabled = selectedCard != null && selectedCard.in_trade;
        }

        private void OnCardCompleted(PaymentSuccessMessage<CompleteCardPartsResponse> response)
        {
            StartCoroutine(ShowCards());
        }

        private void OnCardRedeemed(CardRedeemedMessage message)
        {
            StartCoroutine(ShowCards());
        }

        /// <summary>
        /// Asks for confirmation; only the "yes" button has a callback, which trashes the card.
        /// </summary>
        public void OnTrashCard()
        {
            _bus.Publish(new ShowPopupMessage(this,
                new NotificationConfig(
                    typeof(StandardNotification),
                    new[]
                    {
                        new NotificationButton(_loca.GetString("alert_button_yes"), OnTrashCardConfirmed,
                            string.Empty),
                        new NotificationButton(_loca.GetString("alert_button_no"), null,
                            string.Empty)
                    },
                    new StandardNotificationData
                    {
                        Card = selectedCard,
                        Title =
                            _loca.GetString("title_trash_card"),
                        Content = _loca.GetString("content_trash_card_parts")
                    }
                    )));
        }

        /// <summary>
        /// The null check covers a rebuild clearing the selection while the popup was open. The
        /// selected card's whole Count is trashed, and nothing here rebuilds the grid.
        /// </summary>
        private void OnTrashCardConfirmed(INotification notification)
        {
            if (selectedCard != null)
            {
                ServiceLocator.Instance.GetService<CardService>()
                    .TrashCard(selectedCard, selectedCard.Count);
            }
        }

        /// <summary>
        /// Hides the filter list only after three end-of-frame waits.
        /// </summary>
        private IEnumerator DelayedDisableFilterList()
        {
            for (int i = 0; i < 3; i++)
                yield return new WaitForEndOfFrame();
            CardFilterList.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// Standard notification data with one added card property, PartCard.
    /// </summary>
    public class RedeemCardNotificationData : StandardNotificationData
    {
        public ICard PartCard { get; set; }
    }
}
