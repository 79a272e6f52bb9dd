/*
 * Entity module for the park entrance: it holds the park's uncollected money and lets the player
 * collect it. Money grows from two sources. AdvanceSimulation adds park income on each simulation
 * step, up to a cap scaled by the number of expansions, and ParkMoneyAddedMessage adds amounts
 * directly. Both sources refresh the collect pin. Collecting, by pin or by context menu, queues a
 * "collectPark" batch action, shows a money effect and zeroes the local balance; ActionDone then
 * counts the collection in the statistics. The module listens to the simulation only in the
 * player's own park, and Dispose(true) releases the bus subscription and the listener.
 */
namespace GalsaNia.Quatatia.Park
{
    using System.Collections.Generic;
    using System.Linq;
    using Core.Game;
    using Core.Game.Entities;
    using Core.Messages;
    using Core.Service;
    using Input.ContextMenu;
    using Input.Scripts;
    using Galsania.Quatatia.WebServices.Batches;
    using Galsania.Quatatia.WebServices.DataTransfer;
    using Modules.Effects;
    using Modules.Effects.Messages;
    using Modules.Notifications;
    using Modules.Notifications.Messages;
    using Modules.Rewards.Messages;
    using Modules.Sound;
    using Modules.Statistics;
    using Park.EntityModules;
    using Park.Simulation;
    using Services;
    using User;
    using UnityEngine;
    using ValueObjects;
    using Games.ZooMobile;

    public class ParkEntranceModule : System.IDisposable, IGameEntityModule, IContextMenuImageProvider, IContextMenuNameProvider, IContextMenuButtonProvider
            , ISimulationListener, IPinActionHandler, IStaticEntity, IExecutionBatchTarget
    {
        /// <summary>
        /// Pin name used both for the PinModule calls and for matching in CommitPinAction.
        /// </summary>
        private const string MoneyPin = "collect";
        /// <summary>
        /// Incremented by every constructor and decremented only in the finalizer, so it counts
        /// instances not yet finalized rather than instances not yet disposed.
        /// </summary>
        public static int InstanceCount;
        private readonly IMessageBus _bus;
        private readonly ExecutionBatchManager _executionBatchManager;
        private readonly IGameConstants _gameConstants;
        private readonly ISoundManager _soundManager;
        private readonly IStatistics _statistcs;
        private readonly MessageSubscriptionToken _token;
        private readonly IUserManager _userManager;
        private readonly VOPark data;
        private bool _disposed;
        private string _imageName = "cash_register";
        private float _maxScale = 2.0f;
        private CellSet _occupiedCells = new CellSet(0, 0, 0, 0);

        public ParkEntranceModule(VOPark parkData)
        {
            _executionBatchManager = ServiceLocator.Instance.GetService<ExecutionBatchManager>();
            _gameConstants = ServiceLocator.Instance.GetService<IGameConstants>();
            _soundManager = ServiceLocator.Instance.GetService<ISoundManager>();
            _bus = ServiceLocator.Instance.GetService<IMessageBus>();
            _statistcs = ServiceLocator.Instance.GetService<IStatistics>();
            _userManager = ServiceLocator.Instance.GetService<IUserManager>();
            data = parkData;
            // This subscription stays active until Dispose(true) disposes the token.
            _token = _bus.Subscribe<ParkMoneyAddedMessage>(OnParkMoneyChanged);

            // Outside the player's own park the module never receives AdvanceSimulation, so no
            // income accrues.
            if (ZooMobileParkManager.InOwnPark)
            {
                ServiceLocator.Instance.GetService<ParkSimulator>()
                        .RegisterSimulationListener(this);
            }

            InstanceCount++;
        }


        #region IContextMenuButtonProvider impl

        public IEnumerable<ContextMenuButtonConfig> GetButtonConfig()
        {
            var disabledCallback = new ContextMenuButton.ContextMenuButtonClicked(OnDisabledCollectMoney);
            // The button is enabled, and its tooltip key has no suffix, once Money reaches
            // park_money_pin_cap; below that the "_inactive" variant is used and clicks go to
            // OnDisabledCollectMoney. This check uses the plain cap, while the pin itself appears
            // at the cap times (Expansions + 1).
            yield return new ContextMenuButtonConfig(string.Empty, MoneyPin, OnCollectMoney,
                    data.Money >= _gameConstants.GetNumber("park_money_pin_cap"),
                    Services.Loca.Get("tt_context_menu_park_collect_money" +
                            (data.Money >= _gameConstants.GetNumber("park_money_pin_cap")
                                    ? string.Empty
                                    : "_inactive"),
                            "amount", data.Money + string.Empty, "cap",
                            _gameConstants.GetNumber("park_money_pin_cap") + string.Empty), true, -1,
                    disabledCallback);
        }

        public IEnumerable<ContextMenuBaseButtonConfig> GetBaseButtonConfigs()
        {
            // The entrance offers the remove, move and flip base buttons.
            var configs = new List<ContextMenuBaseButtonConfig>
            {
                    new ContextMenuBaseButtonConfig(
                            ContextMenuBaseButtonConfig.BaseButtonType.Remove), 
                    new ContextMenuBaseButtonConfig(
                            ContextMenuBaseButtonConfig.BaseButtonType.Move),
                    new ContextMenuBaseButtonConfig(
                            ContextMenuBaseButtonConfig.BaseButtonType.Flip)
            };
            return configs;
        }
        #endregion

        #region IContextMenuImageProvider

        public string ImageName
        {
            get { return _imageName; }
            set { _imageName = value; }
        }

        public float MaxScale
        {
            get { return _maxScale; }
            set { _maxScale = value; }
        }
        #endregion

        public string GetName()
        {
            return Services.Loca.Get("zoo_default_name", "username", _userManager.User.Username);
        }

        public void Dispose()
        {
            Dispose(true);
            System.GC.SuppressFinalize(this);
        }

        public virtual void ActionDone(ExecutionBatchResult result)
        {
            // Only collect actions are counted; ActionFailed ignores every result.
            if (result.action == "collectPark")
            {
                _statistcs.IncrementStat("collected_money_park");
            }
        }

        public GameEntity GetEntity()
        {
            return Owner;
        }

        public void ActionFailed(ExecutionBatchResult result)
        {
        }

        public GameEntity Owner { get; set; }

        public void CommitPinAction(string pinName)
        {
            switch (pinName)
            {
                // Any other pin name is ignored.
                case MoneyPin:
                    CollectMoney();
                    break;
            }
        }

        public void UpdateSimulation()
        {
        }

        public void AdvanceSimulation(ParkState state)
        {
            var cap = _gameConstants.GetNumber("park_money_cap");
            // Income raises Money up to (Expansions + 1) * park_money_cap and never lowers it.
            // With a cap of 500 and one expansion, Money 900 plus income 200 gives min(1000, 1100)
            // = 1000; if Money is already 1200, Max keeps 1200.
            data.Money = (int) System.Math.Max(data.Money, System.Math.Min((data.Expansions + 1) * cap,
                    data.Money + state.ParkIncome));
            UpdateMoneyPinDisplay();
        }

        public CellSet OccupiedCells
        {
            get { return _occupiedCells; }
            set { _occupiedCells = value; }
        }

        ~ParkEntranceModule()
        {
            Dispose(false);
            InstanceCount--;
        }

        private void OnParkMoneyChanged(ParkMoneyAddedMessage parkMoneyAdded)
        {
            data.Money += parkMoneyAdded.Amount;
            UpdateMoneyPinDisplay();
        }

        private void UpdateMoneyPinDisplay()
        {
            try
            {
                // Entities without a PinModule get no pin update.
                if (Owner.HasModule(typeof (PinModule)))
                {
                    // The pin threshold grows with expansions: a pin cap of 100 with two
                    // expansions shows the pin from a balance of 300.
                    var cap = (data.Expansions + 1) * _gameConstants.GetNumber("park_money_pin_cap");
                    if (data.Money >= cap)
                    {
                        Owner.GetModule<PinModule>().ShowPin(MoneyPin);
                    }
                    else
                    {
                        Owner.GetModule<PinModule>().HidePin(MoneyPin);
                    }
                }
            }
            catch (System.Exception)
            {
                throw;
            }
        }

        private void OnDisabledCollectMoney(ContextMenuButton button)
        {
            // Shows the popup only when the balance is still below the plain pin cap.
            if (data.Money < _gameConstants.GetNumber("park_money_pin_cap"))
            {
                ShowInsufficientMoneyPopup();
            }
        }

        private void OnCollectMoney(ContextMenuButton button)
        {
            if (data.Money >= _gameConstants.GetNumber("park_money_pin_cap"))
            {
                CollectMoney();
            }
            else
            {
                ShowInsufficientMoneyPopup();
            }
        }

        private void ShowInsufficientMoneyPopup()
        {
            // The extra "extend:" parameter with the value "#" is passed into the localized text.
            // The result is split at '#' into title and content; without a '#', the whole text
            // becomes the title and the content stays empty.
            var s = Services.Loca.Get("tt_context_menu_park_collect_money" +
                    (data.Money >= _gameConstants.GetNumber("park_money_pin_cap")
                            ? string.Empty
                            : "_inactive"), "amount", data.Money + string.Empty, "cap",
                    _gameConstants.GetNumber("park_money_pin_cap") + string.Empty, "extend:", "#");

            var splitted = s.Split('#');
            // show the alert telling the player that he needs more money to make pin worthy
            _bus.Publish(new ShowPopupMessage(this,
                    new NotificationConfig(typeof (StandardNotification), new[]
                    {
                            new NotificationButton(Services.Loca.Get("alert_button_ok"), null,
                                    string.Empty)
                    }, new StandardNotificationData
                    {
                            Title = splitted[0], Content = splitted.Length > 1 ? splitted[1] : string.Empty,
                            Icon = "collectMoney"
                    })));
        }

        /// <summary>
        /// Public and callable directly, for example from CommitPinAction; unlike OnCollectMoney,
        /// it does not check the cap.
        /// </summary>
        public void CollectMoney()
        {
            //remove pin
            Owner.GetModule<PinModule>()
                    .HidePin(MoneyPin);

            //play sound
            _soundManager.PlaySound("kaching_sound");

            var parameters = new Dictionary<string, object>
            {
                    { "action", "collectPark" },
                    { "id", data.id }
            };

            var cell = Owner.Spatial.Cell;
            // The action is queued on the lazy batch at the entrance cell, and its result comes
            // back through ActionDone.
            _executionBatchManager.LazyBatch
                    .AddBatchActionForEntity(this, cell.X, cell.Y, parameters, null);

            cell = Owner.GetModule<PinModule>()
                    .GetPinCell();
            _bus.Publish(new ShowEffectMessage(this, EffectType.MoneyGainEffect)
            {
                Amount = (int) System.Math.Floor(data.Money * 100d)/100,
                GameCell = cell
            });
            // The balance is zeroed locally right away, before the server answers; the effect has
            // already captured the amount.
            data.Money = 0;
        }

        /// <summary>
        /// Guarded so repeated calls do nothing; the subscription token and the simulation listener
        /// are released only on an explicit call, not from the finalizer.
        /// </summary>
        public void Dispose(bool explicitCall)
        {
            if (_disposed)
            {
                return;
            }

            if (explicitCall)
            {
                _token.Dispose();
                ServiceLocator.Instance.GetService<ParkSimulator>().DeregisterSimulationListener(this);
            }

            _disposed = true;
        }
    }
}
