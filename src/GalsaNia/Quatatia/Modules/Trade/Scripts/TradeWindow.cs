/*
 * Hosts the trade screen as one window with four panels. Each Show method leaves one panel
 * visible, switches the two tab highlights and sets the advisor and title texts. Trades go through
 * the registered trade manager cast to CardPartTradeManager. Trade creates an offer from OwnCard,
 * RequestedCard and SelectedTradeSlot. AcceptOffer and AcceptTradeConfirm claim the first empty
 * slot for an existing offer. Popups are published as ShowPopupMessage on the message bus.
 * CheckRights blocks parks that cannot trade with a popup leading to the exchange building in the
 * shop. Accepted or inserted offers send the window back to the parts overview.
 */
using System;
using UnityEngine;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Factories;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Modules.CardParts.Scripts;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Trade.Messages;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;

namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
	public class TradeWindow : BaseWindow
	{
        /// <summary>
        /// Set in OnAwake, so other code can reach the most recently awakened window.
        /// </summary>
        public static TradeWindow Instance
        {
            get; private set;
        }

        public UILabel AdvisorTitle;
        public UILabel AdvisorContent;
        public UILabel WindowTitle;

        public PartsOverviewViewModel PartsOverview;

        public TradeSlotSelection SlotSelection;

        public TradeSelection TradeSelection;

        public OffersOverviewViewModel TradeOffersSelection;

        /// <summary>
        /// Supplies the price and identifier for Trade and the confirm popups. AcceptOffer and
        /// AcceptTradeConfirm overwrite it with the first empty slot.
        /// </summary>
        public VOTradeSlot<ICard> SelectedTradeSlot { get; set; }

        private ITradeManager<ICard> _trade;
        private IFactoryManager _factoryManager;
        private IParkManager _parkManager;
        private ICardManager _cards;
        /// <summary>
        /// This is the card of the "special_exchange" building. CheckRights shows it as the unlock
        /// requirement, and GotoShop filters the shop by it.
        /// </summary>
        private ICard _buildingCard;

        public ICard OwnCard {
            get;
            set;
        }
        public ICard RequestedCard {
            get;
            set;
        }
               
        /// <summary>
        /// Index 0 is highlighted only for the parts overview and index 1 for every other panel, so
        /// the array needs at least two entries.
        /// </summary>
        public GameObject[] ActiveTabs;

        public ILocalization _loca { get; set; }

        public override void OnAwake()
        {
            // The instance is published before base.OnAwake runs.
            Instance = this;
            base.OnAwake();

            // This needs _factoryManager and _cards to be assigned by registerServices before this
            // line runs.
            var factory = _factoryManager.GetFactory<BuildingFactory>();
            _buildingCard = _cards.GetCard(factory.GetTemplateByType("special_exchange").card_id);
        }

        protected override void Init()
        {
            base.Init();
            // Both subscriptions are registered for cleanup. Each one brings the window back to
            // the parts overview when an offer is accepted or inserted.
            this.AddSubscribtionForCleanup(_bus.Subscribe<TradeOfferAcceptedMessage>(OnOfferAccepted));
            this.AddSubscribtionForCleanup(_bus.Subscribe<TradeOfferInserted>(OnOfferInserted));
            this.ShowPartsOverview();
            
        }

        private void CheckRights()
        {
            // Nothing happens when the park can trade. Otherwise a popup offers two buttons: go to
            // the shop for the exchange building, or go back. Both paths close this window.
            if (!_parkManager.ParkData.CanTrade)
            {
                _bus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification),
                                                                            new[]
                                                {
                                                    new NotificationButton(_loca.GetString("alert_button_shop_goto_special_buildings"), GotoShop),
                                                    new NotificationButton(_loca.GetString("alert_button_back"), OnClose),
                                                },
                                                                            new StandardNotificationData()
                {
                    Card = _buildingCard,
                    Title = _loca.GetString("popup_unlock_feature_title"),
                    Content = _loca.GetString("trade_unlock_feature", new[] { "requirement", _buildingCard.Translation }),
                    OnClose = OnClose
                })));
            }
        }

        private void OnClose(INotification not)
        {
            // The window is closed only while it is still active. This avoids a second close when
            // GotoShop or another path has already closed it.
            if(this.gameObject.activeSelf)
                OnCloseClicked();
        }

        private void GotoShop(INotification not)
        {
            OnCloseClicked();
            // The shop opens filtered to the exchange building's type and category and is pointed
            // at its card id. This cast requires the card to implement ITradable.
            _bus.Publish(new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, new ShopWindowAction { Filter = new CardFilter(_buildingCard.type, _buildingCard.category), CardId = ((ITradable)_buildingCard).Id }, true));
        }

        protected override void registerServices()
		{
			base.registerServices();
            _trade = _serviceLocator.GetService<ITradeManager<ICard>>();
            _factoryManager = _serviceLocator.GetService<IFactoryManager>();
            // Only the player's own park is checked, through its ParkManager, in CheckRights.
            _parkManager = _serviceLocator.GetService<IInstanceManager>().Own.ParkManager;
            _loca = _serviceLocator.GetService<ILocalization>();
            _cards = _serviceLocator.GetService<ICardManager>();
        }

        /// <summary>
        /// Every Show method follows the same pattern: set both tab highlights, show one panel and
        /// hide the other three, then set the advisor headline, the advisor content and the window
        /// title.
        /// </summary>
        public void ShowPartsOverview()
        {
            this.ActiveTabs[0].SetActive(true);
            this.ActiveTabs[1].SetActive(false);
            this.PartsOverview.Show();
            this.SlotSelection.Hide();
            this.TradeSelection.Hide();
            this.TradeOffersSelection.Hide();

            this.AdvisorTitle.text = _loca.GetString("trade_parts_overview_advisor_headline");
            this.AdvisorContent.text = _loca.GetString("trade_parts_overview_advisor_content");
            this.WindowTitle.text = _loca.GetString("trade_parts_overview_headline");
        }

        public void ShowTradeSlotSelection()
        {
            this.ActiveTabs[0].SetActive(false);
            this.ActiveTabs[1].SetActive(true);
            this.PartsOverview.Hide();
            this.SlotSelection.Show(true);
            this.TradeSelection.Hide();
            this.TradeOffersSelection.Hide();

            // The rights check runs after the slot panel is shown, so the blocking popup appears
            // over it. ShowTradeSlotsOverview runs the check after the texts are set instead.
            this.CheckRights();

            this.AdvisorTitle.text = _loca.GetString("trade_overview_advisor_headline");
            this.AdvisorContent.text = _loca.GetString("trade_overview_advisor_content");
            this.WindowTitle.text = _loca.GetString("trade_overview_headline");
        }

        public void ShowTradeSlotsOverview()
        {
            this.ActiveTabs[0].SetActive(false);
            this.ActiveTabs[1].SetActive(true);
            this.PartsOverview.Hide();
            this.SlotSelection.Show(true);
            this.TradeSelection.Hide();
            this.TradeOffersSelection.Hide();

            this.AdvisorTitle.text = _loca.GetString("trade_overview_advisor_headline");
            this.AdvisorContent.text = _loca.GetString("trade_overview_advisor_content");
            this.WindowTitle.text = _loca.GetString("trade_overview_headline");

            this.CheckRights();
        }

        public void ShowTradeSelection()
        {
            this.ActiveTabs[0].SetActive(false);
            this.ActiveTabs[1].SetActive(true);
            this.PartsOverview.Hide();
            this.SlotSelection.Hide();
            this.TradeSelection.Show();
            this.TradeOffersSelection.Hide();

            this.AdvisorTitle.text = _loca.GetString("trade_request_advisor_headline");
            this.AdvisorContent.text = _loca.GetString("trade_request_advisor_content");
            this.WindowTitle.text = _loca.GetString("trade_request_headline");
        }

        public void ShowTradeOffersSelection()
        {
            this.ActiveTabs[0].SetActive(false);
            this.ActiveTabs[1].SetActive(true);
            this.PartsOverview.Hide();
            this.SlotSelection.Hide();
            this.TradeSelection.Hide();
            this.TradeOffersSelection.Show();
            this.AdvisorTitle.text = _loca.GetString("trade_selection_headline");
            this.AdvisorContent.text = _loca.GetString("trade_selection_advisor_content");
            this.WindowTitle.text = _loca.GetString("trade_parts_overview_headline");

            this.CheckRights();
        }

        /// <summary>
        /// This requires OwnCard, RequestedCard and SelectedTradeSlot to be set. The buddy is read
        /// from the manager's SelectedBuddy, and the fifth argument is always false here.
        /// </summary>
        public void Trade()
        {
            (_trade as CardPartTradeManager).Trade(OwnCard, RequestedCard, SelectedTradeSlot.Price, SelectedTradeSlot.Identifier, false, (_trade as CardPartTradeManager).SelectedBuddy);
        }

        public void AcceptOffer(VOTradeOffer<ICard> offer)
        {
            // Each accept claims the first empty slot at call time, not a slot the player picked
            // earlier.
            SelectedTradeSlot = (_trade as CardPartTradeManager).GetFirstEmptySlot();

            if (SelectedTradeSlot != null)
            { 
                // A positive id accepts that existing offer. Otherwise the offer is treated as an
                // open trade, and its Request is passed first with its Offer second.
                if(offer.Id > 0)
                    _trade.AcceptOffer(offer, SelectedTradeSlot.Price, SelectedTradeSlot.Identifier);
                else
                    (_trade as CardPartTradeManager).TradeAcceptAny(offer.Request, offer.Offer, SelectedTradeSlot.Price, SelectedTradeSlot.Identifier, false, null);
            }
            else
            {
                // Without an empty slot, only an error popup is shown and nothing is sent to the
                // trade manager.
                ServiceLocator.Instance.GetService<Core.Messages.IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification),
                    new[] 
                    {
                        new NotificationButton(Loca.Get("alert_button_ok"))
                    },
                    new StandardNotificationData()
                    {
                        Title = Services.Loca.Get("title_no_empty_tradeslot"),
                        Content = Services.Loca.Get("text_no_empty_tradeslot"),
                        Icon = "error"
                    })));
            }
        }

        void OnOfferInserted(TradeOfferInserted msg)
        {
            this.ShowPartsOverview();
        }

        void OnOfferAccepted(TradeOfferAcceptedMessage msg)
        {
            this.ShowPartsOverview();
        }

        public void OnTab1()
        {
            this.ShowPartsOverview();
        }

        public void OnTab2()
        {
            this.ShowTradeOffersSelection();
        }

        public void CreateTradeConfirm(ICard ownCard, ICard requestedCard)
        {
            // Shows the confirm popup for a new trade, priced by SelectedTradeSlot, which must
            // already be set. The single default button carries no action of its own.
            ServiceLocator.Instance.GetService<Core.Messages.IMessageBus>().Publish(
                new ShowPopupMessage(this, new NotificationConfig(typeof(CreateTradeNotification), 
                new[] 
                {
                    new NotificationButton()
                },
                    new CreateTradeNotificationData()
                    {
                        Card = ownCard,
                        Card2 = requestedCard,
                        Price = SelectedTradeSlot.Price
                    })));
        }

        public void AcceptTradeConfirm(VOTradeOffer<ICard> offer)
        {
            // As in AcceptOffer, the slot is taken fresh. Its price is shown before AcceptOffer
            // takes the first empty slot again.
            SelectedTradeSlot = (_trade as CardPartTradeManager).GetFirstEmptySlot();

            if (SelectedTradeSlot != null)
            {
                ServiceLocator.Instance.GetService<Core.Messages.IMessageBus>().Publish(
                    new ShowPopupMessage(this, new NotificationConfig(typeof(CreateTradeNotification), 
                    new[] 
                    {
                        new NotificationButton()
                    },
                        new CreateTradeNotificationData()
                        {
                            Card = offer.Request,
                            Card2 = offer.Offer,
                            Price = SelectedTradeSlot.Price
                        })));
            }
            else
            {
                ServiceLocator.Instance.GetService<Core.Messages.IMessageBus>().Publish(
                    new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), 
                    new[] 
                    {
                        new NotificationButton(GalsaNia.Quatatia.Services.Loca.Get("alert_button_okay"))
                    },
                        new StandardNotificationData()
                        {
                            Title = GalsaNia.Quatatia.Services.Loca.Get("trade_title_no_slot"),
                            Content = GalsaNia.Quatatia.Services.Loca.Get("trade_content_no_slot"),
                            Icon = "error"
                        })));
            }
        }

        public void ResetFilterToggles(UIToggle[] filterlist)
        {
            for (int i = 0; i < filterlist.Length; i++)
            {
                // Only the first toggle ends up on, and all the others off. An empty array changes
                // nothing.
                filterlist[i].value = (i == 0);
            }
        }
    }
}
