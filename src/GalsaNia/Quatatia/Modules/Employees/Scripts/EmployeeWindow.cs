/*
 * Window that lists the park's employee slots in a swipe list and handles buying slots and
 * employees. registerServices fetches the managers. OnAwake uses the factory and card managers to
 * find the card of the "special_admin" building template, so those fields must already be set by
 * then. Init subscribes to slot-change messages, shows an unlock popup if the park may not
 * administer, and fills the list. Clicking an empty locked slot starts a slot purchase. Clicking
 * an empty unlocked slot opens an employee selection popup whose OK button starts an employee
 * purchase. Slot-change messages rebind the matching rows.
 */
namespace GalsaNia.Quatatia.Modules.Employees.Scripts
{
    using System.Linq;

    using GalsaNia.Core.DataBinding;
    using GalsaNia.Core.Messages;
    using GalsaNia.Quatatia.Helper;
    using GalsaNia.Quatatia.Modules.Cards;
    using GalsaNia.Quatatia.Modules.Employees.Messages;
    using GalsaNia.Quatatia.Modules.Employees.Payment;
    using GalsaNia.Quatatia.Modules.Notifications;
    using GalsaNia.Quatatia.Modules.Notifications.Messages;
    using GalsaNia.Quatatia.Modules.Windows;
    using GalsaNia.Quatatia.Park;
    using GalsaNia.Quatatia.Park.Factories;
    using GalsaNia.Quatatia.Payment;
    using GalsaNia.Quatatia.Services;
    using UnityEngine;

    public class EmployeeWindow : BaseWindow
    {
        public SwipeListConfig EmployeeSlotsConfig;

        private SwipeListContentProvider<EmployeeSlotViewModel, IEmployeeSlot> _employeeSlotProvider = null;

        /// <summary>
        /// Remembered when the selection popup opens, because OnOkClicked only receives the
        /// notification and needs to know which slot to fill.
        /// </summary>
        private IEmployeeSlot _selectedSlot = null;

        private IEmployeeManager _manager = null;

        private IPaymentManager _payment = null;

        private ICardManager _cards = null;

        private IParkManager _parkManager = null;

        private EmployeePaymentService _paymentService = null;

        private IFactoryManager _factoryManager = null;

        /// <summary>
        /// Card of the building that unlocks administration; it supplies the popup text, the popup
        /// card and the shop filter.
        /// </summary>
        private ICard _buildingCard = null;

        public override void OnAwake()
        {
            base.OnAwake();

            BuildingFactory buildingFactory = _factoryManager.GetFactory<BuildingFactory>();
            _buildingCard = _cards.GetCard(buildingFactory.GetTemplateByType("special_admin").card_id);
        }

        protected override void registerServices()
        {
            base.registerServices();
            _manager = _serviceLocator.GetService<IEmployeeManager>();
            _payment = _serviceLocator.GetService<IPaymentManager>();
            _paymentService = _serviceLocator.GetService<EmployeePaymentService>();
            _cards = _serviceLocator.GetService<ICardManager>();
            _parkManager = _serviceLocator.GetService<IInstanceManager>().Own.ParkManager;
            _factoryManager = _serviceLocator.GetService<IFactoryManager>();
        }

        protected override void Init()
        {
            base.Init();

            // The subscription handle is handed to AddSubscribtionForCleanup.
            AddSubscribtionForCleanup(_bus.Subscribe<EmployeeSlotChanged>(OnEmployeeSlotChanged));

            CheckRights();

            RefreshSlots();
        }

        private void CheckRights()
        {
            // Without administer rights, a popup offers either the shop or going back. Closing the
            // popup also runs OnClose.
            if (!_parkManager.ParkData.CanAdminister)
            {
                _bus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new NotificationButton[]
                {
                    new NotificationButton(Loca.Get("alert_button_shop_goto_special_buildings"), GotoShop, string.Empty),
                    new NotificationButton(Loca.Get("alert_button_back"), OnClose, string.Empty),
                }, new StandardNotificationData()
                {
                    Title = Loca.Get("popup_unlock_feature_title"),
                    Content = Loca.Get("employees_unlock_feature", "requirement", _buildingCard.Translation),
                    OnClose = OnClose,
                    Card = _buildingCard,
                })));
            }
        }

        private void OnClose (INotification not)
        {
            // The window is closed only if it is still active, so the window is not closed a
            // second time after GotoShop has already closed it.
            if (this.gameObject.activeSelf)
            {
                this.OnCloseClicked();
            }
        }

        private void GotoShop (INotification not)
        {
            // Closes this window first, then opens the shop filtered to the building card's type
            // and category and focused on its id.
            OnCloseClicked();

            _bus.Publish(new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, new ShopWindowAction()
            {
                Filter = new CardFilter(
                _buildingCard.type,
                _buildingCard.category),
                CardId = _buildingCard.Id
            }, true));
        }

        private void RefreshSlots()
        {
            // The provider and its delegates are created once. Later calls only push fresh slot
            // data into it.
            if (HelperExtensions.IsNull(_employeeSlotProvider))
            {
                _employeeSlotProvider = new SwipeListContentProvider<EmployeeSlotViewModel, IEmployeeSlot>(EmployeeSlotsConfig)
                {
                    UpdateDelegate = UpdateSlot,
                    ResetDelegate = ResetSlot,
                };
            }

            _employeeSlotProvider.UpdateData(_manager.GetEmployeeSlots(), 0);
            EmployeeSlotsConfig.UpdateDataProvider(_employeeSlotProvider);
        }

        private void UpdateSlot(EmployeeSlotViewModel vm, IEmployeeSlot slot, int index)
        {
            // Binds the slot to a row; ResetSlot unbinds it by setting null, which is why
            // OnEmployeeSlotChanged skips rows whose Slot is null.
            vm.Slot = slot;
        }

        private void ResetSlot(EmployeeSlotViewModel vm, int index)
        {
            vm.Slot = null;
        }

        public void OnEmployeeSlotSelected(GameObject go)
        {
            // The clicked object must carry a Binder whose view model is an EmployeeSlotViewModel;
            // otherwise vm is null and the next line throws.
            IViewModel model = go.GetComponent<Binder>().GetViewModel();
            EmployeeSlotViewModel vm = model as EmployeeSlotViewModel;
            // Occupied slots fall through both branches, so clicking them does nothing.
            if (!vm.IsOccupied && vm.IsLocked)
            {
                BuyEmployeeSlotRequest req = new BuyEmployeeSlotRequest(vm.Slot, _paymentService);
                _payment.ExecuteRequest(req);
            }
            else if (!vm.IsOccupied && !vm.IsLocked)
            {
                _selectedSlot = vm.Slot;

                string okButtonText = Loca.Get("alert_button_buy_employee");
                // The popup lists every employee from the manager, and the user's cards of type
                // Employee as free ones. Cancel has no callback.
                _bus.Publish(new ShowPopupMessage(
                    this,
                    typeof(EmployeeSelectionNotification),
                    new NotificationButton[]
                    {
                        new NotificationButton(okButtonText, OnOkClicked, string.Empty),
                        new NotificationButton(Loca.Get("alert_button_cancel"), null, string.Empty)
                    },
                    new EmployeeSelectionData()
                    {
                        Employees = _manager.GetEmployees(),
                        FreeEmployees = _cards.GetUserCards().Where(card => card.type == CardType.Employee),
                    }));
            }
        }

        private void OnOkClicked(INotification not)
        {
            EmployeeSelectionNotification notification = not as EmployeeSelectionNotification;
            // Combines the slot stored when the popup opened with the employee picked in it.
            BuyEmployeeRequest req = new BuyEmployeeRequest(_selectedSlot, notification.SelectedEmployee, _paymentService, _cards);
            _payment.ExecuteRequest(req);
        }

        private void OnEmployeeSlotChanged(EmployeeSlotChanged message)
        {
            var comps = _employeeSlotProvider.GetComponents();
            foreach (EmployeeSlotViewModel vm in comps)
            {
                // Rows are matched by slot Id rather than by reference, because the message
                // carries a new slot object that replaces the bound one.
                if (!HelperExtensions.IsNull(vm.Slot) && vm.Slot.Id == message.ChangedSlot.Id)
                {
                    vm.Slot = message.ChangedSlot;
                }
            }
        }
    }
}
