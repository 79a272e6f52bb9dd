/*
 * Shows the player's trade slots in a paged list backed by the trade manager. Init subscribes to
 * slot-change and offer-cancel messages, creates the PagedListProvider once with UpdateSlot and
 * ResetSlot as item callbacks, and asks the manager to refresh its slots. A
 * TradeSlotsChangedMessage pushes the manager's current slots into the provider, and a cancelled
 * offer triggers another refresh. Clicking a slot forwards it to the TradeWindow only when Show
 * was called with true.
 */
using GalsaNia.Core.DataBinding;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Trade.Messages;
using GalsaNia.Quatatia.Services;
using UI;
using UnityEngine;
using ICard = GalsaNia.Quatatia.Modules.Cards.ICard;
using C = System.Collections;

namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
    /// <summary>
    /// Trade slot selection.
    /// </summary>
    public class TradeSlotSelection : ViewModelBehavior
    {
        /// <summary>
        /// A reference to the trade wndow.
        /// </summary>
        public TradeWindow TradeWindow;

        /// <summary>
        /// The config for the paged list.
        /// </summary>
        public PagedListConfig PagedListConfig;

        /// <summary>
        /// The content provider.
        /// </summary>
        private PagedListProvider<VOTradeSlot<ICard>, TradeSlotViewModel> _pageContentProvider;

        /// <summary>
        /// Registers the services.
        /// </summary>
        protected override void registerServices()
        {
            base.registerServices();
            // Init, the message handlers and CancelOffer all use the manager stored here.
            this._trade = _serviceLocator.GetService<ITradeManager<ICard>>();
        }

        /// <summary>
        /// Initialize this instance.
        /// </summary>
        protected override void Init()
        {
            base.Init();

            this.AddSubscribtionForCleanup(this._bus.Subscribe<TradeSlotsChangedMessage>(this.OnSlotsChanged));
            this.AddSubscribtionForCleanup(this._bus.Subscribe<TradeOfferCanceledMessage>(this.OnOfferCanceled));

            // The provider is built only once, so a repeated Init keeps the existing one.
            if (this._pageContentProvider == null)
            {
                this._pageContentProvider = new PagedListProvider<VOTradeSlot<ICard>, TradeSlotViewModel>(this.PagedListConfig)
                {
                    UpdateDelegate = this.UpdateSlot,
                    ResetDelegate = this.ResetSlot
                };
            }

            // The list fills only once a TradeSlotsChangedMessage arrives and OnSlotsChanged
            // passes the manager's slots to the provider.
            this._trade.RefreshTradeSlots();
        }

        private void UpdateSlot(TradeSlotViewModel vm, VOTradeSlot<ICard> data)
        {
            // Selectable takes the flag at bind time, so slots bound before a later Show keep the
            // earlier value until they are updated again.
            vm.Selectable = this._selectionEnabled;
            vm.TradeSlot = data;
        }

        private void ResetSlot(TradeSlotViewModel vm)
        {
            // Unbinds the slot view model when the provider resets that item.
            vm.TradeSlot = null;
        }

        /// <summary>
        /// Shows this instance.
        /// </summary>
        /// <param name="slotsSelectable">If set to <c>true</c> the slots can be selected.</param>
        public void Show(bool slotsSelectable)
        {
            // The flag gates SlotSelected and is copied into each slot on its next UpdateSlot.
            this._selectionEnabled = slotsSelectable;
            this.gameObject.SetActive(true);
        }

        /// <summary>
        /// Hides this instance.
        /// </summary>
        public void Hide()
        {
            this.gameObject.SetActive(false);
        }

        /// <summary>
        /// Handles the selection of a slot.
        /// </summary>
        /// <param name="go">Go.</param>
        public void SlotSelected(GameObject go)
        {
            IViewModel viewModel = go.GetComponent<Binder>().GetViewModel();
            TradeSlotViewModel tradeSlotViewModel = viewModel as TradeSlotViewModel;

            // With selection disabled, a click on a slot is ignored.
            if (this._selectionEnabled)
            {
                this.TradeWindow.SelectedTradeSlot = tradeSlotViewModel.TradeSlot;
                this.TradeWindow.ShowTradeSelection();
            }
        }

        ITradeManager<ICard> _trade;

        bool _selectionEnabled;

        public void CancelOffer(GameObject go)
        {
            IViewModel viewModel = go.GetComponent<Binder>().GetViewModel();
            TradeSlotViewModel tradeSlotViewModel = viewModel as TradeSlotViewModel;

            // Cancels by the slot's offer id; a later TradeOfferCanceledMessage makes
            // OnOfferCanceled refresh the slots.
            _trade.CancelOffer(tradeSlotViewModel.TradeSlot.Offer.Id);
        }

        void OnSlotsChanged(TradeSlotsChangedMessage message)
        {
            // Rebinds the paged list to whatever slot collection the manager now holds.
            this._pageContentProvider.UpdateData(this._trade.TradeSlots);
        }
        void OnOfferCanceled(TradeOfferCanceledMessage message)
        {
            this._trade.RefreshTradeSlots();
        }
    }
}
