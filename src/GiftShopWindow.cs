/*
 * Turns the shop window into a gift shop for one friend, taken from the window action in LateInit.
 * It lists cards from the catalog or the user's library, optionally only gift-shop cards, and
 * sorts them by level. Every listed card is flagged as a gift. Both purchase paths send a
 * BuyGiftCardRequest naming the friend instead of a plain purchase.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards.Scripts;
using GalsaNia.Quatatia.Modules.Cards.ViewModels;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using Logger = GalsaNia.Core.Utils.Logger;
using GalsaNia.Quatatia.Modules.Cards;
using UnityEngine;

public class GiftShopWindow : ShopWindow {
	public UILabel TitleLabel;

	protected IFriend friend;

	protected override void LateInit() {
		base.LateInit();
		friend = _windowAction.Friend;
		TitleLabel.text = Loca.Get("giftshop_title").Replace("[friend]", friend.Name);
	}

	protected override IEnumerator Preselect(CardFilter cardFilter, int cardId = 0)
	{
		_currentFilter = cardFilter;
		// Waits one frame before filling the list, and another after jumping to a card before
		// selecting it.
		yield return new WaitForEndOfFrame();
		ShowFilteredCards(0, true, false);
		if (cardId > 0)
		{
			ShopCard data = _pageContentProvider.JumpToItem(FindData);
			if (data != null)
			{
				yield return new WaitForEndOfFrame();
				StartCoroutine(SelectCard(data));
			}
		}
	}

	protected override void UpdateButtonsEnabled()
	{
	}

	protected override void ShowFilteredCards(int presetPage = 0, bool shopCardsOnly = true, bool textPager = false)
	{
		IEnumerable<ICard> filtered;
		if (!_libraryActive)
		{
			filtered = _currentFilter.Filter(_cards);
		}
		else
		{
			filtered = _currentFilter.Filter(_userCards);
		}

		_shopCards = new List<ShopCard>();
		foreach (var card in filtered)
		{
			// Same as !shopCardsOnly || card.in_giftshop.
			if (!shopCardsOnly || shopCardsOnly && card.in_giftshop)
			{
				// Sets the flag on the card object itself, not on a copy.
				card.IsGiftCard = true;
				_shopCards.Add(new ShopCard(card));
            }
		}
		_shopCards.Sort(new CardLevelComparer());

		TextPager.gameObject.SetActive(textPager);
		DotPager.gameObject.SetActive(!textPager);
		SwipeListConfig.Pager = textPager ? TextPager : DotPager;
		_pageContentProvider.UpdateData(_shopCards);
		SwipeListConfig.UpdateDataProvider(_pageContentProvider);

		// Page 0 keeps the provider's default position.
		if (presetPage > 0)
		{
			_pageContentProvider.JumpToPage(presetPage);
		}

		UpdateCardStates();

		if (_shopCards.Count == 0)
		{
			// With nothing listed, the selection is reset to an empty card so buying stays
			// disabled.
			_selectedCard.Card = new VOCard();
			ButtonBuy.isEnabled = false;
		}
	}

	protected override void BuyCard() {

		BuyGiftCardRequest request = new BuyGiftCardRequest(broughtCardData, broughtAmount, friend, _cardPaymentService);
		_paymentManager.ExecuteRequest(request);

		// Clears the pending purchase so it is not sent again.
		broughtAmount = 0;
		broughtCard = null;
	}

	public override void OnAmountSelected(INotification notification) {
		// The cast throws InvalidCastException for any other notification type.
		var amount = ((GalsaNia.Quatatia.Modules.Cards.Scripts.BuyCardNotification) notification).Amount;

		BuyGiftCardRequest request = new BuyGiftCardRequest(_selectedCard.Card, amount, friend, _cardPaymentService);
		_paymentManager.ExecuteRequest(request);
	}

	protected override void SetButtonEnabled(UIButton b, bool enabled)
	{
		// A missing button is skipped rather than throwing.
		if (b == null)
			return;

		b.isEnabled = enabled;
	}
}
