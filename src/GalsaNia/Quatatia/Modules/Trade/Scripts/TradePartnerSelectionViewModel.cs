/*
 * Lets the user pick a trade partner from the friend list or choose to trade with anyone. Init
 * subscribes to buddy-change messages, builds the swipe-list provider once and asks the friends
 * manager to refresh. Each BuddiesChangedMessage loads the new friends into the provider and hands
 * it to the list config. LateInit resets the choice to anyone, and tapping an eligible friend item
 * sets SelectedFriend.
 */
namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
    using GalsaNia.Core;
    using GalsaNia.Core.DataBinding;
    using GalsaNia.Quatatia.Helper;
    using GalsaNia.Quatatia.Modules.Friends;
    using GalsaNia.Quatatia.Modules.Friends.Messages;
    using UnityEngine;

    public class TradePartnerSelectionViewModel : ViewModelBehavior
    {
        public UIToggle TradeAll;
        public SwipeListConfig SwipeListConfig;

        private SwipeListContentProvider<TradeFriendViewModel, Buddy> _pageContentProvider;
        private IFriendsManager _friends;

        public Buddy SelectedFriend { get; set; }

        protected override void registerServices()
        {
            base.registerServices();
            _friends = _serviceLocator.GetService<IFriendsManager>();
        }

        protected override void Init()
        {
            base.Init();
            // The subscription is registered for cleanup together with this view model.
            AddSubscribtionForCleanup(_bus.Subscribe<BuddiesChangedMessage>(OnBuddiesChanged));
            // This guard keeps one provider, with its item callbacks, if Init runs again.
            if (_pageContentProvider == null)
            {
                _pageContentProvider = new SwipeListContentProvider<TradeFriendViewModel, Buddy>(SwipeListConfig)
                {
                    UpdateDelegate = UpdateFriend,
                    ResetDelegate = ResetFriend
                };
            }

            _friends.RefreshBuddies();
        }

        protected override void LateInit()
        {
            base.LateInit();
            TradeWithAnyone();
        }

        private void UpdateFriend(TradeFriendViewModel vm, Buddy data, int index)
        {
            vm.Friend = data;
        }

        private void ResetFriend(TradeFriendViewModel vm, int index)
        {
            vm.Friend = null;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void TradeWithAnyone()
        {
            // Trading with anyone is represented by TradeAll on and SelectedFriend null.
            TradeAll.value = true;
            SelectedFriend = null;
        }

        public void FriendSelected(GameObject go)
        {
            IViewModel vm = go.GetComponent<Binder>().GetViewModel();
            TradeFriendViewModel tpv = vm as TradeFriendViewModel;
            // An item without a friend, or whose friend cannot trade, is ignored, and the previous
            // choice stays. Only this item's Selected flag is set.
            if (tpv.Friend != null && tpv.Friend.TradingPossible)
            {
                SelectedFriend = tpv.Friend;
                tpv.Selected = true;
            }
        }

        private void OnBuddiesChanged(BuddiesChangedMessage message)
        {
            // The provider gets the new list first and is then handed to the config again.
            _pageContentProvider.UpdateData(message.Friends);
            SwipeListConfig.UpdateDataProvider(_pageContentProvider);
        }
    }
}
