/*
 * Runs a card shop window that lists shop cards or the player's own cards in a paged swipe list,
 * and lets the player select one to buy, unlock, sell or place. Cards come from the card manager
 * into _cards or _userCards. ShowFilteredCards narrows them with _currentFilter, wraps them as
 * ShopCard items sorted by level then id, and hands them to the swipe list content provider, whose
 * UpdateCard and ResetCard callbacks bind items to view models. The selected card lives in the
 * shared _selectedCard view model, and UpdateButtonsEnabled derives the place, sell, unlock and
 * buy button states from it. Purchases are sent to the payment manager as requests, and payment
 * and card-change messages come back over the bus to clear the waiting state, patch cached cards
 * and refresh the buttons. registerServices must fill the service fields before Init reads
 * _cardManager, and LateInit picks the opening tab.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;


using GalsaNia.Core.DataBinding;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Cards.Messages;
using GalsaNia.Quatatia.Modules.Cards.Payment;
using GalsaNia.Quatatia.Modules.Cards.Scripts;
using GalsaNia.Quatatia.Modules.Cards.ViewModels;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Tutorial.Scripts;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;

using UnityEngine;


/// <seealso cref="BaseWindow" />
public class ShopWindow : BaseWindow<ShopWindowAction>, IFilteredCardList {
  public UIButton              ButtonBuy;
  public UIButton              ButtonPlace;
  public UIButton              ButtonSell;
  public UIButton              ButtonStorage;
  public UIButton              ButtonUnlock;
  public UIPlayAnimation       CardBoughtAnimation;
  public GameObject            CardSelection;
  public SwipeListPager        DotPager;
  public SwipeListPager        TextPager;
  public CardFilterList        LibraryFilters;
  public ParticleSystem        ParticleSystem;
  public UIWidget              PreselectableTabs;
  public GalsaNia.Scripts.ViewModels.ProgressBarWithText    ProgressBar;
  public UIInput               SearchField;
  public SwipeListConfig       SwipeListConfig;
  public ToolTip               UnlockToolTip;
  public UISprite              WaitingForResponse;

  private IBalanceProvider _balanceProvider;

  // references
  protected ICardManager      _cardManager;
  protected CardPaymentService _cardPaymentService;
  /// <summary>
  /// Shop cards ordered by minimum price level; RefreshCards replaces this list and
  /// ShowSearchResults narrows it for a moment.
  /// </summary>
  protected IEnumerable<ICard> _cards;
  /// <summary>
  /// Filter applied by ShowFilteredCards; the handlers compare new filters with Equals so that
  /// picking the same tab again does not rebuild the list.
  /// </summary>
  protected ICardFilter       _currentFilter;
  private   IFactoryManager   _factoryManager;
  private   MessageSubscriptionToken _failToken;
  private   IInputManager    _inputManager;
  private   IUserLevelProvider _levelProvider;
  /// <summary>
  /// When true, ShowFilteredCards reads _userCards instead of _cards.
  /// </summary>
  protected bool              _libraryActive;
  private   UITable[]         _listRoots;
  private   ILocalization     _loca;

  /// <summary>
  /// Created once in OnAwake; it owns the current _shopCards data and the paging over it.
  /// </summary>
  protected SwipeListContentProvider<ShopCardViewModel, ShopCard> _pageContentProvider;

  protected IPaymentManager _paymentManager;
  /// <summary>
  /// View model on the CardSelection object; handlers assign its Card rather than replacing the
  /// view model, so every reader shares one selection.
  /// </summary>
  protected CardViewModel             _selectedCard;
  private   ISettingsManager  _settings;
  /// <summary>
  /// Rebuilt on each ShowFilteredCards call; collection progress is counted from this list.
  /// </summary>
  protected List<ShopCard>    _shopCards;
  private   MessageSubscriptionToken _successToken;
  private bool _tmpDisableBuy;
  /// <summary>
  /// True from the moment a buy request is sent until its success or fail message arrives; the
  /// setter also shows WaitingForResponse, and while it is true UpdateButtonsEnabled leaves the buy
  /// button as it is.
  /// </summary>
  private bool TmpDisableBuy {
    get { return _tmpDisableBuy;  }
    set {
      _tmpDisableBuy = value;
      if (WaitingForResponse != null) WaitingForResponse.gameObject.SetActive(value);
    }
  }
  private TutorialProvider _tutorial;
  /// <summary>
  /// Owned cards with a non-zero count, newest LastAction first.
  /// </summary>
  protected IEnumerable<ICard> _userCards;

  public Transform EventDecoTab;
  public UITexture EventDecoSprite;

  protected override void OnEnable() {

    base.OnEnable();
    // Runs each time the window is enabled, so the deco tab follows the current season event
    // state.
    SetupEventDecoButton();
  }

  void SetupEventDecoButton() {

    //<Default event deco>
    SeasonEventManager eventManager = GalsaNia.Core.Service.ServiceLocator.Instance.GetService<SeasonEventManager>();
    // The tab shows only while the event decoration check passes, and it uses the event currency
    // sprite as its texture.
    if (eventManager.CheckEventDecoration() == true) {
      EventDecoTab.gameObject.SetActive(true);
      EventDecoSprite.mainTexture = eventManager.CurrencySprite;
    }
    else {
      EventDecoTab.gameObject.SetActive(false);
    }
    //</Default event deco>
  }

  /// <summary>
  /// Determines whether the data is the given card.
  /// </summary>
  /// <param name="data">The data.</param>
  /// <returns></returns>
  public bool FindData(ShopCard data) {
    // Used as the predicate for JumpToItem in Preselect, matching the card id requested by the
    // window action.
    return data.Card.Id == _windowAction.CardId;
  }

  /// <summary>
  /// OK callback of the premium buy popup; it buys the amount the player picked in the
  /// BuyCardNotification for the currently selected card.
  /// </summary>
  public virtual void OnAmountSelected(INotification notification)
  {
    int amount = (notification as BuyCardNotification).Amount;

    var request = new BuyCardRequest(_selectedCard.Card, amount, _cardPaymentService);

    // The button is disabled and TmpDisableBuy set before the request goes out, so another click
    // cannot send a second request while waiting; the payment messages re-enable it.
    SetButtonEnabled(ButtonBuy, false);
    TmpDisableBuy = true;
    _paymentManager.ExecuteRequest(request);
  }

  /// <seealso cref="kame.BaseWindowLogic.OnAwake" />
  public override void OnAwake() {
    base.OnAwake();
    _libraryActive = false;
    _selectedCard  = CardSelection.GetComponent<CardViewModel>();
    // Default tab is animal cards of category 1 until LateInit preselects another.
    _currentFilter = new CardFilter(CardType.Animal, 1);

    // Guard so a repeated OnAwake neither creates a second provider nor subscribes PageChanged
    // twice.
    if (_pageContentProvider == null)
    {
      _pageContentProvider = new SwipeListContentProvider<ShopCardViewModel, ShopCard>(SwipeListConfig)
      {
        UpdateDelegate = UpdateCard,
        ResetDelegate = ResetCard
      };

      _pageContentProvider.OnSubsetChanged += PageChanged;
    }
  }

  /// <summary>
  /// Pending batch of non-premium purchases for players at level 5 or above; broughtAmount counts
  /// the clicks gathered for one card.
  /// </summary>
  protected CardViewModel broughtCard;
  protected ICard broughtCardData;
  protected int broughtAmount = 0;
  /// <summary>
  /// Seconds since the last buy click in the current batch; OnBuyClicked resets it to zero.
  /// </summary>
  float buyTimer = 0f;

  /// <summary>
  /// Sends the pending batch once 0.3 seconds pass without another click. Example: clicks at 0.0,
  /// 0.2 and 0.4 seconds each reset the timer, so one request for 3 cards goes out at about 0.7
  /// seconds.
  /// </summary>
  private void Update()
  {
    if(broughtAmount > 0)
    {
      buyTimer += Time.deltaTime;
      if(buyTimer > 0.3f)
      {
        BuyCard();
      }
    }
  }

  /// <summary>
  /// Sends one request for the whole batch. Unlike the other buy paths, it does not set
  /// TmpDisableBuy.
  /// </summary>
  protected virtual void BuyCard()
  {
    BuyCardRequest request = new BuyCardRequest(broughtCardData, broughtAmount, _cardPaymentService);
    _paymentManager.ExecuteRequest(request);
    // Clearing the count stops Update from sending the same batch again.
    broughtAmount = 0;
    broughtCard = null;
    broughtCardData = null;
  }
  
  /// <summary>
  /// Called when the buy button is clicked.
  /// </summary>
  /// <param name="go">The sender.</param>
  public void OnBuyClicked (GameObject go) {
    if (_selectedCard.Card != null) {
      // Unlocked premium cards open an amount popup, and the purchase happens later in
      // OnAmountSelected.
      if(!_selectedCard.Locked && _selectedCard.Card.Price.Currency == Currency.Premium)
      {
        this._bus.Publish<ShowPopupMessage>(new ShowPopupMessage(
                                    this,
                                    new NotificationConfig(
                                        typeof(BuyCardNotification),
                                        new[] {
                                                                  new NotificationButton(Loca.Get("alert_button_ok"), OnAmountSelected),
                                                                  new NotificationButton(Loca.Get("alert_button_cancel"))
                                                              },
                                        new BuyCardNotificationData() { Title = Loca.Get("popup_buy_card_title", new string[] { "item", _selectedCard.Card.Translation, "stacksize", "(" + _selectedCard.Card.stack_size + ")" }),
                      Content = Loca.Get("popup_buy_card_premium_text", new string[] { "item", _selectedCard.Card.Translation, "stacksize", "(" + _selectedCard.Card.stack_size + ")" }), Card = _selectedCard.Card, UserMoney = this._balanceProvider.Balance})));
      }
      else
      {
        // Below level 5 each click buys one card at once and locks the button until the payment
        // message arrives.
        if(ServiceLocator.Instance.GetService<IUserManager>().Level.Level < 5)
        {
          var request = new BuyCardRequest(_selectedCard.Card, 1, _cardPaymentService);

          TmpDisableBuy = true;
          SetButtonEnabled(ButtonBuy, false);
          _paymentManager.ExecuteRequest(request);
        }
        else
        {
          // multi-press with delay on repay
          buyTimer = 0f;
          // A click on the card already pending adds one to the batch; a click on another card
          // first sends the old batch and then starts a new batch of 1.
          if(broughtAmount > 0 && broughtCardData != null && broughtCardData.Id == _selectedCard.Card.Id)
          {
            broughtAmount++;
          }
          else
          {
            if(broughtAmount > 0)
            {
              BuyCard();
            }
            broughtCard = _selectedCard;
            broughtCardData = _selectedCard.Card;
            broughtAmount = 1;
          }
        }
      }
      
    }
  }

  /// <summary>
  /// Called when [card bought animation done].
  /// </summary>
  public void OnCardBoughtAnimationDone() {
    ParticleSystem.Play();
  }

  public void OnCardSelected(GameObject go)
  {

    // The clicked item's binder supplies its view model; clicks on objects whose view model is not
    // a CardViewModel are ignored.
    IViewModel viewModel = go.GetComponent<Binder>().GetViewModel();

    CardViewModel selectedCard = viewModel as CardViewModel;

    if (selectedCard == null)
      return;

    // Copies the card into the shared selection view model, so the detail panel and buttons follow
    // the clicked item.
    _selectedCard.Card = selectedCard.Card;

    selectedCard.Selected = true;

    if (_pageContentProvider != null)
      foreach (ShopCardViewModel vm in _pageContentProvider.GetComponentsForCurrentPage())
      {
        if (vm != selectedCard)
          vm.Selected = false;
      }

    UpdateButtonsEnabled();
  }

  public void OnDisabledBuyClicked()
  {
    // Shows the insufficient-funds popup only when the balance in the card's own currency is
    // short; other reasons for a disabled buy button produce no popup.
    if (!_balanceProvider.Balance.IsSufficient(_selectedCard.Card.Price.Currency, _selectedCard.Card.Price.Price))
    {
      _bus.Publish<ShowPopupMessage>(new ShowPopupMessage(
                                this,
                                new NotificationConfig(
                                    typeof(StandardNotification),
                                    new[] {new NotificationButton(Loca.Get("alert_button_ok")) },
                                    new StandardNotificationData() {Title = Loca.Get("popup_insufficient_funds_title"),
                  Content = Loca.Get("popup_insufficient_funds_content"), Icon = "error"})));
    }
  }

  public void OnDisabledUnlockClicked()
  {
    // The unlock price is checked against the premium balance regardless of the card's buy
    // currency.
    if (_selectedCard.MayUnlock && !_balanceProvider.Balance.IsSufficient(Currency.Premium, _cardManager.CalcUnlockPriceForCard(_selectedCard.Card).Price))
    {
      _bus.Publish<ShowPopupMessage>(new ShowPopupMessage(
                                this,
                                new NotificationConfig(
                                    typeof(StandardNotification),
                                    new[] { new NotificationButton(Loca.Get("alert_button_ok")) },
                                    new StandardNotificationData()
                                    {
                                      Title = Loca.Get("popup_insufficient_funds_title"),
                                      Content = Loca.Get("popup_insufficient_funds_content"),
                                      Icon = "error"
                                    })));
    }
    if (!_selectedCard.MayUnlock)
    {
      // The level placeholder uses the configured maximum level difference, or 999 when that
      // constant is absent; a "$extend:" marker in the text becomes '#' so it can split into title
      // and body.
      string content = Loca.Get("tt_shop_card_selection_unlock_card_disabled", new string[] { "level", (
        ( Const.Has("unlock_shop_card_max_level_difference") ? Const.Get("unlock_shop_card_max_level_difference") : 999f )+"") }).Replace("$extend:", "#");
      string[] pieces = content.Split('#');
      _bus.Publish<ShowPopupMessage>(new ShowPopupMessage(
                                this,
                                new NotificationConfig(
                                    typeof(StandardNotification),
                                    new[] { new NotificationButton(Loca.Get("alert_button_ok")) },
                                    new StandardNotificationData()
                                    {
                                      Title = pieces[0],
                                      Content = (pieces.Length > 1 ? pieces[1] : pieces[0]),
                                      Icon = "error"
                                    })));
    }
  }

  /// <summary>
  /// A null filter is ignored and an equal filter causes no rebuild; _libraryActive is not changed,
  /// so the filter applies to whichever list is active.
  /// </summary>
  public void OnFilterCards(ICardFilter filter) {
    if (filter == null)
      return;

    if (_currentFilter == null || !_currentFilter.Equals(filter))
    {
      _currentFilter = filter;
      ShowFilteredCards();
    }
  }

  public void OnFilterCardsByConfigurationComponent (CardConfigurationComponent configCom) {
    _libraryActive = false; // set default load of cards in Window to shop Cards
    if (configCom == null) {
      return;
    }

    ICardFilter filter = configCom.Filter;

    if (filter == null)
      return;

    if (!_currentFilter.Equals(filter))
    {
      _currentFilter = filter;
      ShowFilteredCards();
    }
  }

  /// <summary>
  /// Called when [filter cards by configuration component library].
  /// </summary>
  /// <param name="configCom">The configuration component.</param>
  /// <see cref="CardConfigurationComponent"/>
  public void OnFilterCardsByConfigurationComponentLibrary (CardConfigurationComponent configCom) {
    // Library variant: _libraryActive is left as set by ShowUserLibraryCards, and cards not sold
    // in the shop stay listed with the text pager.
    if (configCom == null) {
      return;
    }

    ICardFilter filter = configCom.Filter;

    if (filter == null)
      return;

    if (_currentFilter == null || !_currentFilter.Equals(filter))
    {
      _currentFilter = filter;
      ShowFilteredCards(0, false, true);
    }
  }

  public void OnPlaceClicked(GameObject go) {
    if (_selectedCard.Card != null) {
      // The window closes first, then either the special card is used directly or a drag-out
      // placement mode starts.
      OnCloseClicked();
      if (_selectedCard.Card.HasCardInfo<SpecialCard>()) {
        _selectedCard.Card.GetCardInfo<SpecialCard>().UseSpecialCard();
      } else {
        _inputManager.StartInputMode(DragOutInputMode(_selectedCard.Card));
      }
    }
  }

  public void OnSearchSubmit (GameObject go) {
    SearchField.Submit();
  }

  /// <summary>
  /// Called when the sell button is clicked.
  /// </summary>
  /// <param name="go">The sender.</param>
  public void OnSellClicked (GameObject go) {
    if (_selectedCard.Card != null) {
      _cardManager.SellCard(_selectedCard.Card);
    }
  }

  /// <summary>
  /// Called when the unlock button is clicked.
  /// </summary>
  /// <param name="go">The sender.</param>
  public void OnUnlockClicked (GameObject go) {
    // Unlocking needs a selected card that MayUnlock allows; the price comes from the card
    // manager.
    if (_selectedCard.Card != null && _selectedCard.MayUnlock) {
      var request = new UnlockCardRequest(_selectedCard.Card, _cardManager.CalcUnlockPriceForCard(_selectedCard.Card), _cardPaymentService);

      _paymentManager.ExecuteRequest(request);
    }
  }

  public void ShowSearchResults (GameObject sender) {
    string searchString = sender.GetComponent<UIInput>().value;

    // Saves the filter and mode so the normal view can be restored after the search results are
    // built.
    var filter = _currentFilter;
    var active = _libraryActive;

    _libraryActive = false; // switch to shop mode as we only do shop search so far
    _currentFilter = new CardFilter(CardType.Unknown);

    // Case-insensitive substring match on the translated name, excluding parts, keeping cards in
    // the shop or owned; the query is lazy and runs inside ShowFilteredCards.
    _cards = _cards.Where(card => card.Translation.ToLower().Contains(searchString.ToLower()))
      .Where(card => card.type != CardType.Part)
      .Where(card => card.in_shop || card.Count > 0);

    // The results reach the provider here, before RefreshCards below reloads _cards, so the search
    // list stays on screen while later filtering uses the full list again.
    ShowFilteredCards(0, true, true);

    _currentFilter = filter;
    _libraryActive = active;
    RefreshCards();
    SearchField.label.text = Loca.Get("shop_search_input_default");
    SearchField.RemoveFocus();
  }

  /// <summary>
  /// Switches to owned cards with a CardType.Unknown filter and marks the matching library filter
  /// button.
  /// </summary>
  public void ShowUserLibraryCards () {
    _libraryActive = true;
    _currentFilter = new CardFilter(CardType.Unknown);
    ShowFilteredCards(0, false, true);
    LibraryFilters.ActivateFilterButton(_currentFilter);
  }

  /// <summary>
  /// Initializes this instance.
  /// </summary>
  /// <see cref="BaseWindow(IServiceLocator)"/>
  protected override void Init() {
    base.Init();

    // The payment tokens are subscribed once and disposed in OnDestroy; the card-change
    // subscription is handed to the base class for cleanup.
    if (_successToken == null)
      _successToken = _bus.Subscribe<PaymentSuccessMessage<BuyCardResponse>>(OnPaymentSuccess);

    if (_failToken == null)
      _failToken = _bus.Subscribe<PaymentFailMessage<BuyCardResponse>>(OnPaymentFailed);

    AddSubscribtionForCleanup(_bus.Subscribe<UserCardChangedMessage>(OnCardChanged));

    // Both card lists are loaded here so that LateInit and Preselect have data to filter.
    RefreshCards();
    RefreshUserCards();
  }

  protected override void LateInit() {
    base.LateInit();
    // A filter in the window action opens that tab and optionally jumps to its card; otherwise the
    // library opens if requested, else the default animal tab.
    if (_windowAction != null && _windowAction.Filter != null) {
      _libraryActive = false; // switch to shop mode as we only do shop search so far
      StartCoroutine(Preselect(_windowAction.Filter, _windowAction.CardId));
    } else if (_windowAction != null && _windowAction.IsOpenLibrary) {
      ShowUserLibraryCards();
      ButtonStorage.GetComponent<UIToggle>().value = true;
    } else {
      _libraryActive = false; // switch to shop mode as we only do shop search so far
      StartCoroutine(Preselect(new CardFilter(CardType.Animal, 1)));
    }
    // SetButtonEnabled reads _tutorial, so this lookup has to happen before the Preselect
    // coroutine reaches its button updates.
    _tutorial = GetComponent<TutorialProvider>();
  }

  protected override void registerServices() {
    base.registerServices();
    _cardManager         = _serviceLocator.GetService<ICardManager>();
    _paymentManager      = _serviceLocator.GetService<IPaymentManager>();
    _cardPaymentService  = _serviceLocator.GetService<CardPaymentService>();
    _inputManager        = _serviceLocator.GetService<IInputManager>();
    _factoryManager      = _serviceLocator.GetService<IFactoryManager>();
    _levelProvider       = _serviceLocator.GetService<IUserLevelProvider>();
    _balanceProvider     = _serviceLocator.GetService<IBalanceProvider>();
    _loca                = _serviceLocator.GetService<ILocalization>();
    _settings            = _serviceLocator.GetService<ISettingsManager>();
  }

  private InputMode DragOutInputMode(ICard card) {

    // The placement mode is chosen by card name: names starting with "ground_path" get path
    // placement, "enc...attachment" names get enclosure extension placement, and all others get
    // general card placement.
    if(card.name.StartsWith("ground_path"))
    {
      return new PathPlacementInputMode(card);
    }
    if(card.name.StartsWith("enc") && card.name.EndsWith("attachment"))
    {
      return new EnclosureExtensionPlacementInputMode(card, true);
    }

    return new CardPlacementInputmode(card, _factoryManager, false, false, true);
  }

  private void OnCardChanged (UserCardChangedMessage message) {
    // The page index is captured before any rebuild so the library view can return to the same
    // page.
    int current = _pageContentProvider.CurrentPageIndex;

    List<ShopCardViewModel> viewModels = _pageContentProvider.GetComponents();

    foreach (var viewModel in viewModels)
    {
      // Patches every bound view model showing the changed card, on any page, with the new card
      // data.
      if (viewModel != null && viewModel.Card != null && viewModel.Card.Id == message.ChangedCard.Id)
        viewModel.Card = message.ChangedCard;
    }

    // Updates the cached shop card so later filtering sees the new count and unlock state; the
    // loop stops at the first match.
    foreach (var card in _cards)
    {
      if (card.Id != message.ChangedCard.Id) continue;

      card.Count = message.ChangedCard.Count;
      card.ManuallyUnlocked = message.ChangedCard.ManuallyUnlocked;
      break;
    }

    // A count increase shows the bought amount as floating text. Example: old count 2, new count 5
    // gives amount 3.
    if (message.OldCount < message.NewCount)
    {
      PlayCardBoughtAnimation(_loca.GetString("card_bought_message", new[]{ "amount", (message.NewCount - message.OldCount).ToString(), "card", message.ChangedCard.Translation}));
    }

    if (_selectedCard.Card.Id == message.ChangedCard.Id)
      this._selectedCard.Card = message.ChangedCard;
    
    // In the library, a card dropping to zero is removed by reloading _userCards, which skips zero
    // counts, and rebuilding at the saved page.
    if (this._libraryActive && message.ChangedCard.Count == 0)
    {
      RefreshUserCards();
      ShowFilteredCards(current, shopCardsOnly : false, textPager : true);
    }
    
    RefreshCollectionProgress();

    UpdateButtonsEnabled();
  }

  private void OnDestroy()
  {
    _successToken.Dispose();
    _failToken.Dispose();

    _successToken = null;
    _failToken = null;
  }

  private void OnPaymentFailed(PaymentFailMessage<BuyCardResponse> msg)
  {
    TmpDisableBuy = false;
    UpdateButtonsEnabled();
  }

  private void OnPaymentSuccess(PaymentSuccessMessage<BuyCardResponse> msg)
  {
    TmpDisableBuy = false;
    UpdateButtonsEnabled();
  }
    
  /// <summary>
  /// On a page change, list items update their active state and the first item of the new page is
  /// selected at the end of the frame.
  /// </summary>
  private void PageChanged(object sender, EventArgs e) {

    UpdateCardStates();

    ShopCard firstVisibleCard = _pageContentProvider.GetSubset(_pageContentProvider.CurrentPageIndex).FirstOrDefault();

    if (firstVisibleCard != null && firstVisibleCard.Card != null)
      StartCoroutine(SelectCard(firstVisibleCard));
  }

  private void PlayCardBoughtAnimation (string textMessage) {
    _bus.Publish(new ShowScrollingUITextMessage(this, textMessage, new Vector3(700, -580)));
    CardBoughtAnimation.Play(true, false);

  }

  /// <summary>
  /// Finds the tab whose filter type equals the requested type or whose CardTypes flags overlap it;
  /// a requested category of 0 accepts any category of a matching tab.
  /// </summary>
  protected virtual IEnumerator Preselect(CardFilter cardFilter, int cardId = 0)
  {
    _currentFilter = cardFilter;
    var components = PreselectableTabs.gameObject.GetComponentsInChildren<CardConfigurationComponent>(true);

    CardConfigurationComponent foundComponent = null;

    foreach (CardConfigurationComponent comp in components)
    {
      bool cardTypeMatches = comp.Filter.CardType == cardFilter.CardType;
      foreach(CardType type in comp.CardTypes)
      {
        if ((type & cardFilter.CardType) > 0)
        {
          cardTypeMatches = true;
          break;
        }
      }
      if (cardTypeMatches)
      {
        if (cardFilter.CardCategory == 0 || (comp.Filter.CardCategory & cardFilter.CardCategory) > 0)
        {
          foundComponent = comp;
          // _currentFilter is the same object as cardFilter, so this also changes the category of
          // the filter the caller passed in.
          _currentFilter.CardCategory = comp.Filter.CardCategory;
          break;
        }
      }
    }
    
    if (foundComponent != null)
    {
      // The parent's main tab is switched on before the sub-tab toggle, with one frame in between.
      CategoryProvider category = foundComponent.gameObject.transform.parent.gameObject.GetComponent<CategoryProvider>();
      if(category != null)
      {
        category.MainTab.value = true;
      }
      yield return null;
      UIToggle toggle = foundComponent.gameObject.GetComponent<UIToggle>();
      if(toggle != null)
      {
        toggle.value = true;
      }
    }
    
    // Cards are listed only after the frame ends, once the toggles have been set.
    yield return new WaitForEndOfFrame();

    ShowFilteredCards();

    if (cardId > 0)
    {
      // JumpToItem moves the pager to the item matching FindData and returns it, or null when no
      // listed card has that id.
      ShopCard card = _pageContentProvider.JumpToItem(FindData);

      if (card != null)
      {
        yield return new WaitForEndOfFrame();

        StartCoroutine(SelectCard(card));
      }
    }
  }

  protected virtual void RefreshCards()
  {
    this._cards = this._cardManager.GetShopCards().OrderBy(card => card.Price.MinLevel);
  }

  protected void RefreshCollectionProgress()
  {
    // A float counter keeps the division fractional. Example: 3 collected of 12 gives progress
    // 0.25 and the label "3/12".
    float collected = 0;

    foreach (ShopCard card in _shopCards)
    {
      if (card.IsCollected) {
        ++collected;
      }
    }
    ProgressBar.Progress = collected / _shopCards.Count;
    ProgressBar.ProgressLabel = collected + "/" + _shopCards.Count;
  }

  private void RefreshUserCards()
  {
    this._userCards = this._cardManager.GetUserCards().Where(card => card.Count != 0).OrderByDescending(card => card.LastAction);
  }

  /// <summary>
  /// Resets the card.
  /// </summary>
  /// <param name="vm">The vm.</param>
  /// <param name="index">The index.</param>
  private void ResetCard (ShopCardViewModel vm, int index) {
    // Called by the provider when a list slot is cleared, so a reused slot keeps no old card or
    // highlight.
    vm.ShopCard = null;
    vm.Selected = false;
  }

  protected IEnumerator SelectCard(ShopCard data)
  {
    // Waits for the end of the frame so the page's view models are bound before they are searched.
    yield return new WaitForEndOfFrame();

    _selectedCard.Card = data.Card;

    UpdateButtonsEnabled();

    IEnumerable<ShopCardViewModel> vms = _pageContentProvider.GetComponentsForCurrentPage();

    if (vms != null)
      foreach (ShopCardViewModel vm in vms)
      {
        // Matches by card reference, not by id.
        if (vm.ShopCard != null && vm.ShopCard.Card == _selectedCard.Card)
          vm.Selected = true;
      }
  }

  protected virtual void SetButtonEnabled(UIButton b, bool enabled)
  {
    // Unity's null check skips missing buttons. During a tutorial a button may only be forced off,
    // never turned on against the caller's value.
    if (!b) return;
    if(_tutorial.IsActive) {
      if(_tutorial.ShouldButtonBeEnabled(b)) {
        b.isEnabled = enabled;
      }
      else {
        b.isEnabled = false;
      }
    }
    else {
      b.isEnabled = enabled;
    }
  }

  private void SetViewModelActiveStates(UITable listRoot)
  {
    CardViewModel[] components = listRoot.GetComponentsInChildren<CardViewModel>();

    // Only the table that is the currently visible swipe page counts as active.
    bool disableStates = SwipeListConfig.GetCurrentVisiblePage() != listRoot.gameObject;

    foreach (CardViewModel c in components)
    {
      c.IsActiveInSwipeList = !disableStates;
    }
  }

  protected virtual void ShowFilteredCards(int presetPage = 0, bool shopCardsOnly = true, bool textPager = false)
  {
    IEnumerable<ICard> cards;

    if(_libraryActive == false) {
      cards = _currentFilter.Filter(_cards);
    }
    else {
      cards = _currentFilter.Filter(_userCards);
    }

    _shopCards = new List<ShopCard>();
    foreach (ICard card in cards)
    {
      // With shopCardsOnly false, every filtered card is listed; otherwise only cards sold in the
      // shop are.
      if (!shopCardsOnly || (shopCardsOnly && card.in_shop))
        _shopCards.Add(new ShopCard(card));
    }

    // Sorted by level, then by id, so equal levels keep a stable order.
    _shopCards.Sort(new CardLevelComparer());

    // The text pager is used for library and search views, the dot pager for shop tabs.
    TextPager.gameObject.SetActive(textPager);
    DotPager.gameObject.SetActive(!textPager);
    SwipeListConfig.Pager = textPager ? TextPager : DotPager;

    _pageContentProvider.UpdateData(_shopCards, 0);

    SwipeListConfig.UpdateDataProvider(_pageContentProvider);

    // A preset page of 0 leaves the list on its first page.
    if (presetPage > 0)
    {
        _pageContentProvider.JumpToPage(presetPage);
    }

    RefreshCollectionProgress();

    UpdateCardStates();

    if (_shopCards.Count == 0)
    {
        // Hide controls if no card is visible
        _selectedCard.Card = new VOCard();
        this.ButtonUnlock.gameObject.SetActive(false);
        this.ButtonBuy.isEnabled = false;
        this.ButtonPlace.isEnabled = false;
        this.ButtonSell.isEnabled = false;
    }
  }

  protected virtual void UpdateButtonsEnabled () {
    // Placing needs at least one owned copy and one of the eight listed placeable card types.
    bool checks = _selectedCard.Card.Count >= 1 && (_selectedCard.Card.type == CardType.Animal ||
                                                    _selectedCard.Card.type == CardType.Enclosure ||
                                                    _selectedCard.Card.type == CardType.Decoration ||
                                                    _selectedCard.Card.type == CardType.Building ||
                                                    _selectedCard.Card.type == CardType.Baby ||
                                                    _selectedCard.Card.type == CardType.Enclosure_Attachment ||
                                                    _selectedCard.Card.type == CardType.Enclosure_Object ||
                                                    _selectedCard.Card.type == CardType.Landmark);

    SetButtonEnabled(ButtonPlace, checks);

    SetButtonEnabled(ButtonSell, (_selectedCard.Card.Count >= 1));

    // A locked card swaps the buy button for the unlock button, whose tooltip shows the unlock
    // price or the allowed level gap.
    if (_selectedCard.Locked) {
      ButtonUnlock.gameObject.SetActive(true);
      ButtonBuy.gameObject.SetActive(false);

      SetButtonEnabled(ButtonUnlock, _selectedCard.MayUnlock);
      if (UnlockToolTip == null) {
        // The tooltip is looked up once on the unlock button and then kept in the public field.
        UnlockToolTip = ButtonUnlock.GetComponent<ToolTip>();
      }
      if (UnlockToolTip != null) {
        if(_selectedCard.MayUnlock) {
        UnlockToolTip.Text = Loca.Get("tt_card_unlock", new[] { "unlock_price", "" + _cardManager.CalcUnlockPriceForCard(_selectedCard.Card).Price , "level", ( Const.Has("unlock_shop_card_max_level_difference") ? Const.Get("unlock_shop_card_max_level_difference") : 999f )+""});
        }
        else {
          UnlockToolTip.Text = Loca.Get("tt_shop_card_selection_unlock_card_disabled", new[] { "level", ( Const.Has("unlock_shop_card_max_level_difference") ? Const.Get("unlock_shop_card_max_level_difference") : 999f )+""});
        }
      }
    } else {
      ButtonUnlock.gameObject.SetActive(false);
      ButtonBuy.gameObject.SetActive(true);
    }

    // While a purchase is pending, the buy button keeps the state set when it was clicked.
    if(TmpDisableBuy)
    {
      return;
    }
    // Non-unique cards are always buyable here. Unique cards are buyable only when none is owned,
    // and not while that card's item on the current page reports it is in the park.
    if (!_selectedCard.Card.unique)
    {
      SetButtonEnabled(ButtonBuy, true);
    }
    else
    {
      if (_selectedCard.Card.unique && _selectedCard.Card.Count == 0) //Add additonal check if max is already in park
      {
        ShopCardViewModel vm = null;
        var vms = _pageContentProvider.GetComponentsForCurrentPage();
        foreach (ShopCardViewModel vmn in vms)
        {
          if (vmn != null && vmn.ShopCard != null && vmn.ShopCard.Card == _selectedCard.Card)
          {
            vm = vmn;
            break;
          }
        }
        if (vm != null)
        {
          SetButtonEnabled(ButtonBuy, !vm.ShopCard.InPark);
        }
        else
        {
          // If the unique card is not on the current page, buying stays enabled.
          SetButtonEnabled(ButtonBuy, true);
        }
      }
      else
      {
        SetButtonEnabled(ButtonBuy, false);
      }
    }
  }

  /// <summary>
  /// Updates the card.
  /// </summary>
  /// <param name="vm">The vm.</param>
  /// <param name="data">The data.</param>
  /// <param name="index">The index.</param>
  private void UpdateCard (ShopCardViewModel vm, ShopCard data, int index) {
    vm.ShopCard = data;
    // Marks the slot selected when it shows the very card object that is selected.
    vm.Selected = _selectedCard != null && vm.Card == _selectedCard.Card;
  }

  protected void UpdateCardStates()
  {
    // The tables are cached on first use and are not looked up again.
    if (_listRoots == null)
      _listRoots = SwipeListConfig.GetComponentsInChildren<UITable>();

    foreach (UITable listRoot in _listRoots)
    {
      SetViewModelActiveStates(listRoot);
    }
  }

  /// <summary>
  /// Orders by card level and then by id, both ascending, with null items first. Example: two level
  /// 2 cards with ids 7 and 3 compare as 1, so id 3 comes first. Both cards must be VOCard
  /// instances for the casts to work.
  /// </summary>
  protected class CardLevelComparer : IComparer<ShopCard>
  {
    public int Compare(ShopCard a, ShopCard b)
    {
      if (a == null)
      {
        return -1;
      }
      else if (b == null)
      {
        return 1;
      }

      if (((VOCard)a.Card).level > ((VOCard)b.Card).level)
      {
        return 1;
      }
      else if (((VOCard)a.Card).level < ((VOCard)b.Card).level)
      {
        return -1;
      }

      if (a.Card.Id > b.Card.Id)
      {
        return 1;
      }
      else if (a.Card.Id < b.Card.Id)
      {
        return -1;
      }

      return 0;
    }
  }
}
