/*
 * Shows a popup with three cards in which the player clicks one, and the card already held in
 * SelectedCard always ends up at the clicked spot. ProcessData fills the labels and the three card
 * views. CardClicked swaps positions and marks the notification fetched. Its callback OnFetched
 * flips all three cards, darkens the other two, shows the buttons and adds the selected card to
 * the player's cards. Update keeps the buttons hidden until the selected card is revealed, and
 * _hasChosen lets only the first click through after each ProcessData.
 */
using UnityEngine;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Booster;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Friends.Scripts;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Notifications.Scripts;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.Trade;
using Debug = GalsaNia.Core.Utils.Logger;
using GalsaNia.Quatatia.CardParts;

namespace Galsania.Quatatia.Modules.Friends.Scripts {
	public class FriendCardSelectNotification : BackendNotification<FriendCardSelectNotificationData> {	
		public UILabel TitleLabel = null;
		public UILabel Content = null;
		public BoosterCardViewModel SelectedCard = null;
		public BoosterCardViewModel SecondCard = null;
		public BoosterCardViewModel ThirdCard = null;
		protected FriendCardSelectNotificationData _data = null;
		public UIWidget DarkOverlaySecondCard = null;
		public UIWidget DarkOverlayThirdCard = null;
		private ISoundManager _soundManager = null;
		private ICardManager _cardManager = null;
		/// <summary>
		/// Set on the first click and reset in ProcessData, so later clicks neither swap positions
		/// again nor send a second fetch.
		/// </summary>
		private bool _hasChosen = false;

	protected override void registerServices()
	{
		base.registerServices();
		_soundManager = _serviceLocator.GetService<ISoundManager>();
		_cardManager = _serviceLocator.GetService<ICardManager>();
	}
		
		void Update() {
			// Runs every frame, so the buttons stay hidden until OnFetched marks the selected card
			// revealed and then shows them.
			if (SelectedCard.BoosterCard == null || !SelectedCard.BoosterCard.Revealed) {
				this.HideButtons();
			}
		}

		protected override void ProcessData(FriendCardSelectNotificationData data) {
			base.ProcessData(data);
			_hasChosen = false;
			_data = data;
			_onClose = _data.OnClose;
			TitleLabel.text = _data.Title;
			Content.text = _data.Content;
			// Cards are shown only when all three are present; otherwise the views keep whatever
			// cards they had before.
			if (_data.SelectedCard != null && _data.SecondCard != null && _data.ThirdCard != null) {
				// A card carrying CardPartInfo is displayed as its RedeemCard, and a null result
				// falls back to the card itself below.
				ICard selected = this.BuildDisplayableCard(_data.SelectedCard);
				ICard second = this.BuildDisplayableCard(_data.SecondCard);
				ICard third = this.BuildDisplayableCard(_data.ThirdCard);
				if (selected == null) {
					selected = _data.SelectedCard;
				}
				if (second == null) {
					second = _data.SecondCard;
				}
				if (third == null) {
					third = _data.ThirdCard;
				}
				if (selected != null && second != null && third != null) {
					SelectedCard.Card = selected;
					SecondCard.Card = second;
					ThirdCard.Card = third;
				}
			}
		}

		public void CardClicked(GameObject go) {
			if (_hasChosen) {
				return;
			}
			// Swapping world positions puts SelectedCard where the player clicked and the clicked
			// card where SelectedCard was. A click on SelectedCard itself needs no swap.
			if (go != SelectedCard.gameObject) {
				Vector3 oldPos = go.transform.position;
				go.transform.position = SelectedCard.transform.position;
				SelectedCard.transform.position = oldPos;
			}
			SetFetched();
			_hasChosen = true;
		}

		protected override void SetFetched() {
			// OnFetched is passed as the callback, so the reveal waits until the fetched call
			// completes.
			_manager.SetNotificationFetched(Id, null, this.OnFetched);
		}

		public void OnFetched() {
			if(SelectedCard == null || SecondCard == null || ThirdCard == null)
				return;
			_soundManager.PlaySound("card_turn_2_sound");
			this.TurnCard(SelectedCard);
			this.TurnCard(SecondCard);
			this.TurnCard(ThirdCard);
			// The flip effect is placed at SelectedCard's position and delayed by that card's
			// tween duration.
			_bus.Publish(new ShowEffectMessage(this, EffectType.CardFlipEffect){ScreenWorldPosition = SelectedCard.transform.position, Delay = SelectedCard.GetTweenDuration()});
			DarkOverlaySecondCard.gameObject.SetActive(true);
			DarkOverlayThirdCard.gameObject.SetActive(true);
			this.ShowButtons();
			// _data.SelectedCard is the full card, not the display card from BuildDisplayableCard,
			// so the full card is added, with a count of 1.
			_cardManager.AddCard(_data.SelectedCard, 1);
		}

		private void TurnCard(BoosterCardViewModel card) {
			card.BoosterCard.Revealed = true;
			card.PlayRevealRotation();
		}

			public override void Close() {
			InternalClose();
		}

		/// <summary>
		/// The card is dereferenced without a null check, so callers must pass non-null cards;
		/// ProcessData checks all three before calling.
		/// </summary>
		private ICard BuildDisplayableCard(ICard fullCard)
		{
			if (fullCard.HasCardInfo<CardPartInfo>()) {
				return fullCard.GetCardInfo<CardPartInfo>().RedeemCard;
			} else {
				return fullCard;
			}
		}
	}
}
