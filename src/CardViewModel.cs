/*
 * Renders one card into an NGUI card tile and fills only the widgets that are wired up. Assigning
 * Card resets a drag in progress when the card really changes, stores a base name and calls
 * Refresh. Refresh works out the lock state from the player's level and the card's price. It
 * fetches the localisation and level services lazily, on its first call that has a card.
 * Subclasses override Card and Refresh and add their own state after the base pass. The swipe-list
 * flag reaches BaseName one frame later, in Update, not in its setter.
 */
using System;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Cards.Scripts;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Payment.Scripts;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.ToolTips;
using UnityEngine;
using GalsaNia.Quatatia.CardParts;

public class CardViewModel : ViewModelBehavior
{
    [HideInInspector]
    private bool _activeInSwipeList;

    /// <summary>
    /// Setting this only raises _activeChanged. Update rebuilds BaseName with the matching suffix
    /// on the next frame.
    /// </summary>
    public bool IsActiveInSwipeList
    {
        get { return _activeInSwipeList; }
        set
        {
            _activeInSwipeList = value;
            _activeChanged = true;
        }
    }

    private bool _activeChanged;

    public UILabel Title;
    public UILabel Count;
    public UILabel NeededEnclosureSpace;
    public UILabel Rarity;
    public UILabel CardDescription;
    public CurrencyLabel CurrencyLabel;
    public LockComponent Lock;
    public UISprite Background;
    public UIToggle Toggle;
    public AnimalInfoComponent AnimalInfo;
    public GameObject NewLabel;
    public GameObject InPark;

    public GameObject StateOccupied;
    public GameObject StateEmpty;

    public UISprite SelectedSprite;

    public ToolTip ToolTip;

    public UILabel StackSize;

    
    public UISprite PartsSprite;
    public UILabel PartsLabel;

    //EventCurrency
    public Transform EventBackground;
    public UITexture EventCurrencyTexture;
    public UILabel EventCurrencyLabel;

    public UISprite SpriteBackground; 

    protected ILocalization Localizer;
    private IUserLevelProvider _levelProvider;

    public bool Locked { get; private set; }

    public bool MayUnlock { get; set; }

    /// <summary>
    /// Reads the toggle's state. Setting it also shows or hides SelectedSprite, so setting it here
    /// keeps both in step, unlike writing Toggle.value directly.
    /// </summary>
    public bool Selected
    {
        get { return Toggle.value; }
        set
        {
            Toggle.value = value;
            if (SelectedSprite != null)
            {
                SelectedSprite.gameObject.SetActive(value);
            }
        }
    }

    /// <summary>
    /// Write-only. Turning it off disables the toggle's collider so clicks stop reaching it, while
    /// the current Selected value stays as it is.
    /// </summary>
    public bool Selectable
    {
        set
        {
            if (Toggle != null)
            {
                Toggle.GetComponent<Collider>().enabled = value;
            }

        }
    }

    private ICard _card;

    public virtual ICard Card
    {
        get { return _card; }
        set
        {

            // A drag in progress is reset only when the card is cleared or replaced by one with
            // another Id, so re-assigning the same card keeps it. Any exception here is logged as
            // a warning and the assignment still goes ahead.
            try {
	            if(_card != null){
	                if (value == null || _card.Id != value.Id)
	                {
	                    if (DragItem != null) DragItem.Reset();
	                }
	            }
            } catch (Exception) {
                Debug.LogWarning("Kabooooom");
            }

            _card = value;
            // BaseName gets no swipe-list suffix here; only Update adds one, after
            // IsActiveInSwipeList has been set.
            BaseName = _card != null ? _card.name : string.Empty;
            Refresh();
            
        }
    }

    /// <summary>
    /// Unity calls this every frame, but it only does work in the frame after IsActiveInSwipeList
    /// was set. Example: a card named lion with the flag true gets the BaseName lion_active.
    /// </summary>
    private void Update()
    {
		
		if (_activeChanged)
        {
            BaseName = _card != null ? _card.name + (IsActiveInSwipeList ? "_active" : "_inactive") : string.Empty;
            _activeChanged = false;
        }
    }
    
    private CardBarDragItem _dragItem;

    /// <summary>
    /// Looked up among child components on first read and cached. An assigned value is used instead
    /// until it is set back to null.
    /// </summary>
    public CardBarDragItem DragItem
    {
        get
        {
            if(_dragItem == null)
                _dragItem = GetComponentInChildren<CardBarDragItem>();

            return _dragItem;
        }
        set { _dragItem = value; }
    }

    public string BaseName;

    public virtual void Refresh()
    {
        // With no card, the tile shows its empty state if it has one; otherwise the whole
        // GameObject is hidden. StateOccupied must be wired whenever StateEmpty is.
        if (Card == null)
        {
            if (Title != null)
            {
                Title.text = string.Empty;
            }
            if (StateEmpty != null)
            {
                StateOccupied.SetActive(false);
                StateEmpty.SetActive(true);
            }
            else
            {
                gameObject.SetActive(false);
            }
            return;
        }
        if (StateEmpty != null)
        {
            StateOccupied.SetActive(true);
            StateEmpty.SetActive(false);
        }
        else
        {
            gameObject.SetActive(true);
        }

        // InPark and NewLabel start hidden here, and ShopCardViewModel turns them back on
        // afterwards when they apply.
        if (InPark != null)
        {
            InPark.gameObject.SetActive(false);
        }
        if (NewLabel != null)
        {
            NewLabel.gameObject.SetActive(false);
        }

        // Each service is fetched once, on the first Refresh that has a card, and then reused.
        if (Localizer == null)
        {
            Localizer = ServiceLocator.Instance.GetService<ILocalization>();
        }

        if (_levelProvider == null)
        {
            _levelProvider = ServiceLocator.Instance.GetService<IUserLevelProvider>();
        }

        // A missing price is only logged; the lock rule below then treats the card as locked.
        if (Card.Price == null)
        {
            Logger.Log("[Error:r]Price on Card is null: " + Card.Id, LogLevel.Error);
        }

        // Read through reflection on the card's runtime type, so that class must expose a public
        // bool property named ManuallyUnlocked.
        bool isManuallyUnlocked = (bool)Card.GetType().GetProperty("ManuallyUnlocked").GetGetMethod().Invoke(Card, null);
		// A manual unlock always wins. Otherwise the card is locked when it has no price or its
		// minimum level is above the player's level. Example: MinLevel 15 at player level 12 is
		// locked.
		Locked = !isManuallyUnlocked && (Card.Price == null || Card.Price.MinLevel > _levelProvider.Level.Level);

        // Only a locked, priced card can be unlockable, and only when the constant exists and the
        // level gap is within it. Example: MinLevel 15, level 12 and constant 3 give a gap of 3,
        // so MayUnlock is true; at level 11 the gap of 4 makes it false.
        MayUnlock = Locked && Card.Price != null && Const.Has("unlock_shop_card_max_level_difference") && Card.Price.MinLevel - _levelProvider.Level.Level <= Const.Get("unlock_shop_card_max_level_difference");

        if (Lock != null)
        {
            Lock.Locked = Locked;
            Lock.MayUnlock = MayUnlock;
            // A missing price, logged above, shows no level.
            Lock.MinLevel = Card.Price != null ? Card.Price.MinLevel : 0;
        }

        if (Background != null)
        {
            if (SpriteBackground != null)
            {
                SpriteBackground.gameObject.SetActive(true); 
            }

            // The empty check must come after this line, because empty cards replace the lock
            // sprite with the placeholder and also hide SpriteBackground.
            Background.spriteName = Locked ? "card_small_i" : "card_small";

            if(_card.IsEmpty) {
                Background.spriteName = "placeholder_card";
                if (SpriteBackground != null)
                {
                    SpriteBackground.gameObject.SetActive(false);
                }
            
            }              
          

            Background.Update();
        }

		// Includes inactive children, so an image that is currently hidden is still updated. Part
		// cards show the card they redeem for, not themselves.
		CardImage image = GetComponentsInChildren<CardImage>(true).FirstOrDefault();
		
		if(image != null) 
		{
			if(Card.HasCardInfo<CardPartInfo>()) 
			{
				image.Card = Card.GetCardInfo<CardPartInfo>().RedeemCard;
			}
			else 
			{
				image.Card = Card;
			}
		}

        // Part cards show their parts count, and the sprite follows the label's visibility.
        if (PartsLabel != null)
        {
            if (Card.HasCardInfo<CardPartInfo>())
            {
                PartsLabel.gameObject.SetActive(true);
                PartsLabel.text = Card.GetCardInfo<CardPartInfo>().parts.ToString();
                if (PartsSprite != null)
                {
                    PartsSprite.gameObject.SetActive(true);
                }
            }
            else
            {
                PartsLabel.gameObject.SetActive(false);
                if (PartsSprite != null)
                {
                    PartsSprite.gameObject.SetActive(false);
                }
            }
        }

        // Part cards hide this only when a parts label is present to take its place. Otherwise the
        // text depends on the type: animals show the required space from their breeding info,
        // enclosures their free space, and enclosure objects their dimension. Every other type
        // hides it.
        if (NeededEnclosureSpace != null)
        {
            if (Card.HasCardInfo<CardPartInfo>() && PartsLabel != null)
            {
                NeededEnclosureSpace.gameObject.SetActive(false);
            }
            else if (Card.type == CardType.Animal)
            {
                NeededEnclosureSpace.gameObject.SetActive(true);
                NeededEnclosureSpace.text = Card.GetCardInfo<GalsaNia.Quatatia.Modules.Breeding.BreedingCardInfo>().RequiredSpace;
            }
            else if (Card.type == CardType.Enclosure)
            {
                NeededEnclosureSpace.gameObject.SetActive(true);
                NeededEnclosureSpace.text = Card.FreeSpace;
            }
            else if (Card.type == CardType.Enclosure_Object)
            {
                NeededEnclosureSpace.gameObject.SetActive(true);
                NeededEnclosureSpace.text = Card.Dimension;
            }
            else
            {
                NeededEnclosureSpace.gameObject.SetActive(false);
            }
        }

        if (Title != null)
        {
			// Part cards use Translation, which wraps the name in the part_name template. Other
			// named cards are looked up through Loca.
			if(Card.HasCardInfo<CardPartInfo>()) 
			{
				Title.text = Card.Translation;
			}
	        else if (!string.IsNullOrEmpty(Card.name))
	        {
	            Title.text = Loca.Get(CardUtils.GetLocaString(Card));
	        } 
			else 
			{
	            Title.text = string.Empty;
	        }
			
			TextUtils.MakeTextFit(Title);
        }

        if (Count != null)
        {
            // Hidden for a count of zero; otherwise it shows text such as 3x.
            Count.gameObject.SetActive(Card.Count > 0);
            Count.text = Card.Count + "x";
        }

        if (Rarity != null)
        {
            Rarity.text = "Rarity: " + Card.rarity;
        }

        if (AnimalInfo != null)
        {
            // Assigned before the description check below, which reads AnimalInfo's active state
            // as it is after this assignment.
            AnimalInfo.Card = Card;
        }

        if (CardDescription != null)
        {
            // The description is shown only when there is no animal info panel or that panel is
            // inactive, so this pass never leaves both visible.
            if (AnimalInfo == null || !AnimalInfo.gameObject.activeSelf)
            {
                CardDescription.gameObject.SetActive(true);

                if (!string.IsNullOrEmpty(Card.name))
                {
                    // The label text comes from the localizer under the key <name>_description; an
                    // unnamed card passes an empty key.
                    Localizer.GetStringLazyInit<UILabel>(CardDescription, label => label.text, Card.name + "_description");
                }
                else
                {
                    Localizer.GetStringLazyInit<UILabel>(CardDescription, label => label.text, string.Empty);
                }
            }
            else
            {
                CardDescription.gameObject.SetActive(false);
            }
        }
        if (CurrencyLabel != null)
        {
            CurrencyLabel.Price = Card.Price;
        }
        if (ToolTip != null)
        {
            if (!string.IsNullOrEmpty(Card.name))
            {
                // Tooltip text is the card's translation, then ToolTipBodyKeyword, then the
                // localised description.
                ToolTip.Text = _card.Translation + ToolTip.ToolTipBodyKeyword +
                               Loca.Get(_card.name + "_description");
            }
            else
            {
                ToolTip.Text = string.Empty;
            }
        }
        if (StackSize != null)
        {
            // Hidden only for a stack size of exactly 1. A size of 4 shows 4x, and 0 shows 0x.
            StackSize.gameObject.SetActive(_card.stack_size != 1);
            StackSize.text = _card.stack_size + "x";
        }

        // Runs last, so gift cards hide Count even though it was shown above.
        if (Card.IsGiftCard && Count != null)
        {
            Count.gameObject.SetActive(false);
        }
    }

    public void Activate()
    {

    }
    
    /// <summary>
    /// Updates only the count label, using the same rule as Refresh, without redoing the rest of
    /// the tile.
    /// </summary>
    public void RefreshCount()
    {
        if (Count != null)
        {
            Count.gameObject.SetActive(Card.Count > 0);
            Count.text = Card.Count + "x";
        }
    }

}
