/*
 * Screen for accepting a selected offer. It shows the partner's offered card and lists the user's
 * in-trade card parts of the same rarity in a swipe list. The chosen part becomes the offer's
 * Request and is shown in OwnCard. SelectedOffer must be set before Init, because both the setter
 * and Init read it. Changing page selects the first card of the new page, and tapping a card
 * selects it explicitly.
 */
using GalsaNia.Core.DataBinding;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.CardParts;
using GalsaNia.Quatatia.Modules.CardParts.Scripts;
using GalsaNia.Quatatia.Services;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
    public class TradeAcceptViewModel : ViewModelBehavior
    {
        public UIToggle RarityCommon;
        public UIToggle RarityUncommon;
        public UIToggle RarityRare;
        public UIToggle RarityUnique;
        public UILabel OfferLabel;
        public UILabel RequestLabel;
        public TradeCardViewModel OwnCard;
        public TradeCardViewModel TradeCard;

        private VOTradeOffer<ICard> _selectedOffer;

        public SwipeListConfig SwipeListConfig;
        private SwipeListContentProvider<CardPartDetailViewModel, ICard> _pageContentProvider;
        private ICardPartManager _cardParts;
        private ILocalization _loca;

        public VOTradeOffer<ICard> SelectedOffer
        {
            get { return _selectedOffer; }
            // The setter reads value.Offer, so the assigned offer must be non-null.
            set
            {
                _selectedOffer = value;
                // TradeCard's rarity later decides which of the user's parts FilterCards lists.
                TradeCard.Card = _selectedOffer.Offer;
            }
        }

        protected override void registerServices()
        {
            base.registerServices();
            _cardParts = _serviceLocator.GetService<ICardPartManager>();
            _loca = _serviceLocator.GetService<ILocalization>();
        }

        protected override void Init()
        {
            base.Init();
            // The provider is built only on the first Init, so OnPageChanged is subscribed once.
            if (_pageContentProvider == null)
            {
                _pageContentProvider = new SwipeListContentProvider<CardPartDetailViewModel, ICard>(SwipeListConfig)
                {
                    UpdateDelegate = UpdateCard,
                    ResetDelegate = ResetCard
                };
                _pageContentProvider.OnSubsetChanged += OnPageChanged;
            }

            FilterCards();

            OfferLabel.text = _loca.GetString("trade_partner_card_label", "name", SelectedOffer.Username);
            // The rarity's underlying enum value is passed as the "stage" parameter.
            RequestLabel.text = _loca.GetString("rarity_parts", "stage", ((int)SelectedOffer.Offer.rarity).ToString());
        }

        protected override void LateInit()
        {
            base.LateInit();

            // Runs after Init and switches on the toggle matching the offer's rarity; rarities not
            // listed leave every toggle unchanged.
            switch (SelectedOffer.Offer.rarity)
            {
                case CardRarity.Common:
                    RarityCommon.value = true;
                    break;
                case CardRarity.Uncommon:
                    RarityUncommon.value = true;
                    break;
                case CardRarity.Rare:
                    RarityRare.value = true;
                    break;
                case CardRarity.Unique:
                    RarityUnique.value = true;
                    break;
            }
        }

        private void FilterCards()
        {
            // Keeps only parts marked in_trade whose rarity equals the offered card's rarity.
            _pageContentProvider.UpdateData(_cardParts.GetUserCardParts().Where(each => each.in_trade && each.rarity == TradeCard.Card.rarity), 0);
            SwipeListConfig.UpdateDataProvider(_pageContentProvider);
        }

        private void UpdateCard(CardPartDetailViewModel vm, ICard data, int index)
        {
            vm.Card = data;
        }

        private void ResetCard(CardPartDetailViewModel vm, int index)
        {
            vm.Card = null;
        }

        /// <summary>
        /// Waits until the end of the frame, then sets the card on both OwnCard and the offer, and
        /// marks matching entries on the current page.
        /// </summary>
        private IEnumerator SelectCard(ICard data)
        {
            yield return new WaitForEndOfFrame();
            OwnCard.Card = data;
            SelectedOffer.Request = data;

            var vms = _pageContentProvider.GetComponentsForCurrentPage();

            foreach (var vm in vms)
            {
                // Interface-typed operands compare by reference, so only the same card object is
                // marked.
                if (vm.Card == data)
                {
                    vm.Selected = true;
                }
            }
        }

        public void CardPartSelected(GameObject go)
        {
            // The clicked object must carry a Binder whose view model is a
            // CardPartDetailViewModel.
            var viewmodel = go.GetComponent<Binder>().GetViewModel();
            var cpDetailViewModel = viewmodel as CardPartDetailViewModel;
            OwnCard.Card = cpDetailViewModel.Card;
            cpDetailViewModel.Selected = true;
            SelectedOffer.Request = cpDetailViewModel.Card;
        }

        public void Show()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        private void OnPageChanged(object sender, EventArgs e)
        {
            var list = _pageContentProvider.GetSubset(_pageContentProvider.CurrentPageIndex);
            // An empty page selects nothing and leaves the previous choice in place.
            if (list.Count() > 0)
            {
                StartCoroutine(SelectCard(list.First()));
            }
        }
    }
}
