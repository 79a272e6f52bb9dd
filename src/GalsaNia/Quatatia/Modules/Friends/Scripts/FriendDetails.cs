/*
 * Shows a friend's profile: name, level, zoo size, animal counts per rarity, baby count, avatar
 * and an editable personal note. Setting Friend redraws every assigned widget through Refresh.
 * Saving the note sends it through the friends manager and blocks the save button until a
 * FriendNoteChangedMessage arrives; that handler lifts the block and redraws the view.
 */
using System;
using GalsaNia.Core.DataBinding;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Friends.Messages;
using GalsaNia.Quatatia.Modules.Settings.Scripts;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
	public class FriendDetails : ViewModelBehavior 
	{
		public UILabel Title;
		public UILabel Level;
		public UILabel Size;
		public UILabel Rarity1Count;
		public UILabel Rarity2Count;
		public UILabel Rarity3Count;
		public UILabel Rarity4Count;
		public UILabel RarityBabyCount;
		public UIInput Note;
		public UIButton SaveNoteButton;
		public AvatarViewModel Avatar;
		
		private IFriend _friend;
		private ILocalization _loca;
		private IFriendsManager _manager;
		private ICardManager _cards;
		/// <summary>
		/// True from a save until FriendNoteChangedMessage arrives, keeping the save button
		/// disabled so the same note is not sent twice.
		/// </summary>
		private bool _noteFieldBlocked;
		
		//-----------------------------------
		// PROPERTIES
		//-----------------------------------
		public IFriend Friend
		{
			get { return _friend; }
			set
			{
				_friend = value;
				Refresh();
			}
		}
		
		protected override void registerServices()
		{
			base.registerServices();
			_loca = _serviceLocator.GetService<ILocalization>();
			_manager = _serviceLocator.GetService<IFriendsManager>();
			_cards = _serviceLocator.GetService<ICardManager>();
			_bus.Subscribe<FriendNoteChangedMessage>(OnFriendNoteChanged);
		}

		private void OnFriendNoteChanged(FriendNoteChangedMessage m)
		{
			_noteFieldBlocked = false;
			Refresh();
		}

		protected override void Init()
		{
			base.Init();
			// The placeholder is also compared against Note.value below, so a note equal to it
			// counts as no note and is never saved.
			Note.defaultText = _loca.GetString("friends_info_note");
		}
		
		public void OnSaveNote()
		{

			// Saves only when a friend is set and the field differs from both the stored note and
			// the placeholder.
			if (Friend != null && Friend.Note != Note.value && Note.value != Note.defaultText)
			{
				_manager.UpdateNote(Friend.Id, Note.value != Note.defaultText ? Note.value : string.Empty);
				// The field is set back to the stored note; Refresh later writes the updated note
				// once the change message arrives.
				Note.value = Friend.Note;
				UpdateSaveButton();
				_noteFieldBlocked = true;

			}
		}

		public void OnNoteChanged()
		{
			UpdateSaveButton();
		}
		
		/// <summary>
		/// Each widget is null-checked, so a view may leave any of them unassigned; a null Friend
		/// leaves everything as it was.
		/// </summary>
		private void Refresh()
		{
			if (Friend != null)
			{
				if (Title != null)
				{
					Title.text = _loca.GetString("friends_info_head","username", Friend.Name);
				}
				
				if (Level != null)
				{
					Level.text = Friend.Level + "";
				}
				
				if (Size != null)
				{
					// Zoo sizes above 7 share the title key for 7: size 9 reads zoo_title_size_7,
					// while size 3 reads zoo_title_size_3.
					Size.text = _loca.GetString("friends_info_zoosize","size", Friend.ZooSize + "") + " (" +_loca.GetString("zoo_title_size_" + Math.Min(7, Friend.ZooSize)) + ")";
				}
				
				if (Rarity1Count != null)
				{
					Rarity1Count.text = Friend.GetAnimalCount(CardRarity.Common) + "";
				}
				if (Rarity2Count != null)
				{
					Rarity2Count.text = Friend.GetAnimalCount(CardRarity.Uncommon) + "";
				}
				if (Rarity3Count != null)
				{
					Rarity3Count.text = Friend.GetAnimalCount(CardRarity.Rare) + "";
				}
				if (Rarity4Count != null)
				{
					Rarity4Count.text = Friend.GetAnimalCount(CardRarity.Unique) + "";
				}
				if (RarityBabyCount != null)
				{
					RarityBabyCount.text = Friend.GetBabyCount() + "";
				}
				if (Note != null)
				{
					Note.value = Friend.Note;
				}

				Logger.Log("friends cardId: " + Friend.AvatarId);
				if (Avatar != null)
				{
					Avatar.Card = _cards.GetCard(Friend.AvatarId);
				}

				UpdateSaveButton();
			}
		}

		private void UpdateSaveButton()
		{
			if (SaveNoteButton != null)
			{
				// The button is enabled only when no save is pending, a friend is set, and the
				// field holds new text that is not the placeholder.
				SaveNoteButton.isEnabled = !(_noteFieldBlocked || Friend == null || Friend.Note == Note.value || Note.value == Note.defaultText);
			}
		}
	}
}
