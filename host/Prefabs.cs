// The prefabs whose layout the game's code relies on, laid out as the editor would have saved them
// (Resources.AddPrefab); every other prefab loads as a blank placeholder.
using System.Collections.Generic;
using UnityEngine;

namespace GameHost
{
	public static class Prefabs
	{
		public static void Register()
		{
			Resources.AddPrefab( "Windows/BreedingTaskWindow", BreedingTaskWindow() );
			Resources.AddPrefab( "Popups/ScreenshotRatingPopup", ScreenshotRatingPopup() );
			Resources.AddPrefab( "Windows/TradeWindow", TradeWindow() );
			Resources.AddPrefab( "Popups/ChooseTradePartnerNotification", ChooseTradePartnerNotification() );
			Resources.AddPrefab( "Windows/FriendsWindow", FriendsWindow() );
			Resources.AddPrefab( "PaymentGUI", PaymentGUI() );
			Resources.AddPrefab( "Popups/FriendCardSelectNotification", FriendCardSelectNotification() );
			Resources.AddPrefab( "Popups/FriendGiftNotification", FriendGiftNotification() );
		}

		/// <summary>
		/// The friend star's card choice: a click on one of its three cards picks it.
		/// </summary>
		static GameObject FriendCardSelectNotification()
		{
			GameObject prefab = GameObject.CreatePlaceholder( "FriendCardSelectNotification" );
			var popup = prefab.AddComponent<Galsania.Quatatia.Modules.Friends.Scripts.FriendCardSelectNotification>();
			foreach ( var card in new[] { popup.SelectedCard, popup.SecondCard, popup.ThirdCard } )
			{
				Click( card.gameObject, prefab, "CardClicked" );
			}
			return prefab;
		}

		/// <summary>
		/// The level-up's card choice: a click on a card of its list picks it.
		/// </summary>
		static GameObject FriendGiftNotification()
		{
			GameObject prefab = GameObject.CreatePlaceholder( "FriendGiftNotification" );
			var popup = prefab.AddComponent<Galsania.Quatatia.Modules.Friends.Scripts.FriendGiftNotification>();
			Click( popup.CardViewConfig.ItemPrefab, prefab, "OnCardSelected" );
			return prefab;
		}

		/// <summary>
		/// The payment screen: a package row holds its card image in a holder of its own, which the
		/// row hides for a package without cards.
		/// </summary>
		static GameObject PaymentGUI()
		{
			GameObject prefab = GameObject.CreatePlaceholder( "PaymentGUI" );
			var row = Template( prefab.AddComponent<PaymentGUI>().PaymentEntryPrefab.gameObject ).AddComponent<PaymentItem>();
			GameObject holder = GameObject.CreatePlaceholder( "CardHolder" );
			holder.transform.parent = row.transform;
			row.CardImage.transform.parent = holder.transform;
			return prefab;
		}

		/// <summary>
		/// The friends window: its ignore list shows ten blocked users a page, its page buttons sit in a
		/// pager of their own (hidden while one page holds all), and a click on a blocked user's row
		/// asks to unblock him.
		/// </summary>
		static GameObject FriendsWindow()
		{
			GameObject prefab = GameObject.CreatePlaceholder( "FriendsWindow" );
			var list = prefab.AddComponent<GalsaNia.Quatatia.Modules.Friends.Scripts.FriendsWindow>().IgnoreList;
			list.EntriesPerPage = 10;
			GameObject pager = GameObject.CreatePlaceholder( "Pager" );
			pager.transform.parent = list.transform;
			list.PrevPageBtn.transform.parent = list.NextPageBtn.transform.parent = pager.transform;
			Click( Template( list.IgnoredUserPrefab ), list.gameObject, "OnRemoveClicked" );
			return prefab;
		}

		/// <summary>
		/// The trade partner popup: a click on a partner's name picks that partner.
		/// </summary>
		static GameObject ChooseTradePartnerNotification()
		{
			GameObject prefab = GameObject.CreatePlaceholder( "ChooseTradePartnerNotification" );
			var popup = prefab.AddComponent<ChooseTradePartnerNotification>();
			var partner = Template( popup.Prefab ).AddComponent<GalsaNia.Quatatia.Modules.Trade.Scripts.TradeFriendViewModel>();
			Click( partner.Name.gameObject, prefab, "FriendSelected" );
			return prefab;
		}

		/// <summary>
		/// The editor's UIButtonMessage: a click on the widget calls the target's method with the widget.
		/// </summary>
		static void Click( GameObject widget, GameObject target, string method )
		{
			var message = widget.AddComponent<UIButtonMessage>();
			// A placeholder widget gets a blank target of its own first.
			Object.DestroyImmediate( message.target );
			message.target = target;
			message.functionName = method;
		}

		/// <summary>
		/// Puts widgets into the container that shows and hides them with its state.
		/// </summary>
		internal static void Into( Transform container, params Component[] widgets )
		{
			foreach ( Component widget in widgets )
			{
				widget.transform.parent = container;
			}
		}

		/// <summary>
		/// A list entry's prefab kept inside the prefab: in an inactive holder, so that only its copies
		/// (the entries) show and take clicks.
		/// </summary>
		static GameObject Template( GameObject entry )
		{
			GameObject holder = GameObject.CreatePlaceholder( "Templates" );
			holder.transform.parent = entry.transform.parent;
			holder.SetActive( false );
			entry.transform.parent = holder.transform;
			return entry;
		}

		/// <summary>
		/// The trade window: blank, but with its two tab highlights (parts, trade), which the window
		/// switches by index; the slot list's two slots (a click picks the slot, its cancel button
		/// withdraws the slot's offer; each state's widgets sit in the state's container: the offer's
		/// in Occupied, the cooldown's in Cooldown, the price in Empty) and the trade selection's card
		/// entries (a click picks the own or the wanted part) and trade button.
		/// </summary>
		static GameObject TradeWindow()
		{
			GameObject prefab = GameObject.CreatePlaceholder( "TradeWindow" );
			var window = prefab.AddComponent<GalsaNia.Quatatia.Modules.Trade.Scripts.TradeWindow>();
			window.ActiveTabs = new GameObject[2];
			for ( int i = 0; i < window.ActiveTabs.Length; i++ )
			{
				window.ActiveTabs[i] = GameObject.CreatePlaceholder( "ActiveTab" + i );
				window.ActiveTabs[i].transform.parent = prefab.transform;
			}
			var slots = window.SlotSelection;
			for ( int i = 0; i < 2; i++ )
			{
				GameObject row = GameObject.CreatePlaceholder( "Slot" + i );
				row.transform.parent = slots.PagedListConfig.transform;
				var slot = row.AddComponent<GalsaNia.Quatatia.Modules.Trade.Scripts.TradeSlotViewModel>();
				Click( row, slots.gameObject, "SlotSelected" );
				Click( slot.CancelButton.gameObject, slots.gameObject, "CancelOffer" );
				Into( slot.Occupied.transform, slot.OfferCardImage, slot.RequestCardImage, slot.TradeType, slot.TradeInfo, slot.CancelButton );
				Into( slot.Cooldown.transform, slot.Upperlabel, slot.Lowerlabel, slot.CooldownLabel, slot.SkipCooldownButtonLabel );
				Into( slot.Empty.transform, slot.CurrencyLabel );
			}
			var selection = window.TradeSelection;
			Click( Template( selection.OwnCardsPrefab ), selection.gameObject, "CardPartSelected" );
			Click( Template( selection.RequestedCardsPrefab ), selection.gameObject, "CardPartSelectedRequested" );
			Click( selection.TradeButton.gameObject, selection.gameObject, "OnStartTrade" );
			return prefab;
		}

		/// <summary>
		/// The contest screenshot's rating popup: its three vote buttons (one, two and three points).
		/// </summary>
		static GameObject ScreenshotRatingPopup()
		{
			GameObject prefab = GameObject.CreatePlaceholder( "ScreenshotRatingPopup" );
			var buttons = new UIButton[3];
			for ( int i = 0; i < buttons.Length; i++ )
			{
				GameObject button = GameObject.CreatePlaceholder( "Vote" + ( i + 1 ) + "Button" );
				button.transform.parent = prefab.transform;
				buttons[i] = button.AddComponent<UIButton>();
			}
			prefab.AddComponent<ScreenshotRatingPopup>().VoteButtons = buttons;
			return prefab;
		}

		/// <summary>
		/// The breeding task window: one sub-window a task state (choose, current, successful, failed,
		/// inactive: below the task's level, a choose page whose buttons start nothing), in the order
		/// of BreedingTaskManager.BreedingTaskState.
		/// </summary>
		static GameObject BreedingTaskWindow()
		{
			GameObject prefab = GameObject.CreatePlaceholder( "BreedingTaskWindow" );
			var pages = new List<Transform>
			{
				Page<ChooseBreedingTaskViewModel>( prefab, "ChooseTask" ),
				Page<CurrentBreedingTaskViewModel>( prefab, "CurrentTask" ),
				Page<BreedingTaskSuccessfulViewModel>( prefab, "TaskSuccessful" ),
				Page<BreedingTaskFailedViewModel>( prefab, "TaskFailed" ),
				Page<ChooseBreedingTaskViewModel>( prefab, "TaskInactive" ),
			};
			prefab.AddComponent<BreedingTaskWindow>().SubWindows = pages;
			return prefab;
		}

		static Transform Page<T>( GameObject window, string name ) where T : Component
		{
			GameObject page = GameObject.CreatePlaceholder( name );
			page.transform.parent = window.transform;
			page.AddComponent<T>();
			return page.transform;
		}
	}
}
