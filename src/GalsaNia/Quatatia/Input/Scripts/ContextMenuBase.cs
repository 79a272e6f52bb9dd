/*
 * Shows a single context menu in the world for one game entity on a grid cell. Show stores the
 * entity and cell, then fills a fixed pool of buttons. The remove, move and flip base buttons come
 * first, from the entity's first IContextMenuButtonProvider through reflection. Extra buttons from
 * every provider follow, and RefreshBase then fills in the name, image, smiley, special button and
 * gender. A button slot is claimed by giving it a Config and freed by DeinitAllButtons, which also
 * unsubscribes OnButtonClicked, so the menu can be rebuilt safely. Removal walks the contained
 * units recursively and keeps execution batches paused until the whole tree is gone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Galsania.Quatatia.WebServices.Batches;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Game.Entities.Modules;
using GalsaNia.Core.Game.Input;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Input;
using GalsaNia.Quatatia.Input.ContextMenu;
using GalsaNia.Quatatia.Input.Scripts;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Moods;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.ToolTips;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Modules.Tutorial.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.EntityModules;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.ValueObjects;
using UnityEngine;
using Logger = GalsaNia.Core.Utils.Logger;

namespace Galsania.Quatatia.Input.Scripts
{
	public class ContextMenuBase : MoveToGameObject
	{
		/// <summary>
		/// Assigned in Awake, so it refers to the most recently awoken menu.
		/// </summary>
		public static ContextMenuBase Instance { get; private set; }

		/// <summary>
		/// Fixed pool of slots, where a slot is free while its Config is null; configs beyond the
		/// pool size are logged and dropped.
		/// </summary>
		public ContextMenuButton[] Buttons;

		public UISprite GenderSprite;

		public ToolTip GenderToolTip;

		public CardImage Image;

		public CardImage AnimalImage;

		public UILabel NameLabel;

		public UISprite Smiley;

		public ContextMenuButton SpecialButton;

		private IMessageBus _bus;

		private ICardManager _cardManager;

		private Cell _cell;

		private GameEntity _entity;

		private InputManager _input;

		private ILocalization _loca;

		/// <summary>
		/// Cached by InitBaseButtons so the confirm popups can read ConfirmText when they are
		/// clicked; reset to null on every init.
		/// </summary>
		ContextMenuBaseButtonConfig removeConf;

		ContextMenuBaseButtonConfig moveConf;

		ContextMenuBaseButtonConfig flipConf;

		/// <summary>
		/// Frees every slot before deactivating, so no button keeps a subscription from an earlier
		/// entity.
		/// </summary>
		public void Hide()
		{
			DeinitAllButtons();
			gameObject.SetActive(false);
		}

		/// <summary>
		/// Reads the card through the entity's first data provider. If the card is in the shop, the
		/// shop opens filtered to it; if not, but at least one is owned, the library view opens;
		/// otherwise nothing happens. Exceptions from the lookup, such as First() finding no
		/// provider, are caught and ignored.
		/// </summary>
		public void OnNameClicked()
		{
			try
			{
				var provider = _entity.GetModules<IGameEntityDataProvider>().First();
				var action = new ShopWindowAction();
				var card = _cardManager.GetCard(provider.CardId);
				if (card.in_shop)
				{
					action.CardId = card.Id;
					// A baby card filters as Normal: a Baby card in category C opens the shop on
					// Normal/C; every other type keeps its own type.
					action.Filter = new CardFilter(card.type == CardType.Baby ? CardType.Normal : card.type, card.category);
					_bus.Publish(new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action, true));
				}
				else if (!card.in_shop && card.Count > 0)
				{
					action.CardId = card.Id;
					action.IsOpenLibrary = true;
					_bus.Publish(new Navigate(this, typeof(ShopWindow), NavigateAction.Show, WindowMode.RessourcesUsable, action, true));
				}
			}
			catch (Exception error)
			{

			}
		}

		/// <summary>
		/// Does nothing while the component is disabled. Hide empties the pool first, and _entity
		/// and _cell are set before AddButtons because AddButtons and RefreshBase read them.
		/// </summary>
		public void Show(GameEntity entity, Cell cell)
		{
			if (enabled)
			{
				Hide();
				gameObject.SetActive(true);
				_entity = entity;
				_cell = cell;
				AddButtons();
				_bus.Publish(new RefreshTutorialProviderMessage(this, "initRefresh"));
			}
		}

		protected void addButtonsToContextMenu(IEnumerable<ContextMenuButtonConfig> configs)
		{
			foreach (var item in configs)
			{
				addButtonToContextMenu(item);
			}
		}

		/// <summary>
		/// A null config is ignored. Otherwise the config takes the first free slot in Buttons
		/// order, and OnButtonClicked is subscribed, to be undone by DeinitAllButtons.
		/// </summary>
		protected void addButtonToContextMenu(ContextMenuButtonConfig config)
		{
			if (config == null)
				return;
			var button = Buttons.FirstOrDefault(b => b.Config == null);

			if (button == null)
			{
				Logger.Log("[ContextMenu]No more buttons available when trying to add another button!", LogLevel.Error);
				return;
			}
			button.Config = config;

			button.OnClicked += OnButtonClicked;
		}

		protected virtual void DeinitAllButtons()
		{
			foreach (var button in Buttons)
			{
				button.Config = null;

				button.OnClicked -= OnButtonClicked;
			}
		}

		/// <summary>
		/// Maps the grid cell to the ground plane with Y negated, so cell (3, 5) gives (3, 0, -5).
		/// Returns the origin when no entity is set.
		/// </summary>
		protected override Vector3 GetWorldPosition()
		{
			if (_entity == null)
			{
				return Vector3.zero;
			}
			return new Vector3(_cell.X, 0, -_cell.Y);
		}

		/// <summary>
		/// Adds remove, move and flip in that fixed order; after DeinitAllButtons they take the
		/// first three slots. If a type has no config, a default enabled button without
		/// confirmation is added. If several configs share a type, the first one wins.
		/// </summary>
		protected virtual void InitBaseButtons(IEnumerable<ContextMenuBaseButtonConfig> configs)
		{
			DeinitAllButtons();
			removeConf = null;
			moveConf = null;
			flipConf = null;
			if (configs != null)
			{
				removeConf = configs.FirstOrDefault(e => e.Type == ContextMenuBaseButtonConfig.BaseButtonType.Remove);
				moveConf = configs.FirstOrDefault(e => e.Type == ContextMenuBaseButtonConfig.BaseButtonType.Move);
				flipConf = configs.FirstOrDefault(e => e.Type == ContextMenuBaseButtonConfig.BaseButtonType.Flip);
			}
			if (removeConf != null)
			{
				ContextMenuButton.ContextMenuButtonClicked onClicked;

				// ShowConfirm routes the click through a popup whose OK button runs the real
				// action.
				if (removeConf.ShowConfirm)
				{
					onClicked = OnRemoveConfirm;
				}
				else
				{
					onClicked = OnRemoveClicked;
				}
				// A hidden button still gets a non-null config, so it claims its slot and move and
				// flip keep the second and third positions.
				addButtonToContextMenu(removeConf.Hide
				                            ? new ContextMenuButtonConfig(true)
				                            : new ContextMenuButtonConfig("tt_context_menu_encobject_inventory",
				                                  "zurückinskartenlager_n", onClicked, removeConf.Enabled,
				                                  _loca.GetString(removeConf.ToolTip), true, -1,
				                                  removeConf.ClickWhileDisabledDelegate));
			}
			else
			{
				addButtonToContextMenu(new ContextMenuButtonConfig("tt_context_menu_encobject_inventory",
				                                                   "zurückinskartenlager_n", OnRemoveClicked));
			}
			if (moveConf != null)
			{
				ContextMenuButton.ContextMenuButtonClicked onClicked;

				if (moveConf.ShowConfirm)
				{
					onClicked = OnMoveConfirm;
				}
				else
				{
					onClicked = OnMoveClicked;
				}
				addButtonToContextMenu(moveConf.Hide
				                            ? new ContextMenuButtonConfig(true)
				                            : new ContextMenuButtonConfig("tt_context_menu_encobject_move",
				                                  "verschieben_n", onClicked, moveConf.Enabled,
				                                  _loca.GetString(moveConf.ToolTip), true, -1,
				                                  moveConf.ClickWhileDisabledDelegate));
			}
			else
			{
				addButtonToContextMenu(new ContextMenuButtonConfig("tt_context_menu_encobject_move", "verschieben_n",
				                                                   OnMoveClicked));
			}
			if (flipConf != null)
			{
				ContextMenuButton.ContextMenuButtonClicked onClicked;

				if (flipConf.ShowConfirm)
				{
					onClicked = OnFlipConfirm;
				}
				else
				{
					onClicked = OnFlipClicked;
				}
				addButtonToContextMenu(flipConf.Hide
				                            ? new ContextMenuButtonConfig(true)
				                            : new ContextMenuButtonConfig("tt_context_menu_encobject_flip", "spiegel_n",
				                                  onClicked, flipConf.Enabled, _loca.GetString(flipConf.ToolTip), true,
				                                  -1, flipConf.ClickWhileDisabledDelegate));
			}
			else
			{
				addButtonToContextMenu(new ContextMenuButtonConfig("tt_context_menu_encobject_flip", "spiegel_n",
				                                                   OnFlipClicked));
			}

		}

		/// <summary>
		/// The base configs come from the single provider returned by GetModule, with the method
		/// found by name on its runtime type. The loop then asks every provider, including that
		/// one, for extra buttons, skipping null providers and null configs. RefreshBase runs last,
		/// once the slots are filled.
		/// </summary>
		private void AddButtons()
		{
			var baseButtonProvider = _entity.GetModule<IContextMenuButtonProvider>();
			InitBaseButtons(
				(IEnumerable<ContextMenuBaseButtonConfig>)baseButtonProvider.GetType().GetMethod("GetBaseButtonConfigs").Invoke(baseButtonProvider, new object[] { }));
			foreach (var item in _entity.GetModules<IContextMenuButtonProvider>().Where(b => b != null))
			{
				var buttonsConfig = (IEnumerable<ContextMenuButtonConfig>)item.GetType().GetMethod("GetButtonConfig").Invoke(item, new object[] { });
				if (buttonsConfig != null)
				{
					addButtonsToContextMenu(buttonsConfig.Where(c => c != null));
				}
			}
			RefreshBase();
		}

		/// <summary>
		/// Services are resolved once here. The final Hide starts the menu inactive with every slot
		/// free.
		/// </summary>
		private void Awake()
		{
			Instance = this;
			base.Awake();
			var service = ServiceLocator.Instance;
			_input = service.GetService<IInputManager>() as InputManager;
			_cardManager = service.GetService<ICardManager>();
			_loca = service.GetService<ILocalization>();
			_bus = ServiceLocator.Instance.GetService<IMessageBus>();
			Hide();
		}

		/// <summary>
		/// The popup's OK button calls the notification overload of OnMoveClicked, and the text is
		/// read from moveConf when the click happens.
		/// </summary>
		private void OnMoveConfirm(ContextMenuButton button)
		{
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this,
			                                                                                new NotificationConfig(
			                                                                                    typeof (StandardNotification),
			                                                                                    new[]
			                                                                                    {
			                                                                                        new NotificationButton(
			                                                                                            Loca.Get("alert_button_ok"),
			                                                                                            OnMoveClicked)
			                                                                                    },
			                                                                                    new StandardNotificationData
			                                                                                    {
			                                                                                        Content =
			                                                                                            moveConf.ConfirmText,
			                                                                                        Icon = "error"
			                                                                                    })));
		}

		/// <summary>
		/// Notification-callback twin of the button overload further down, with the same
		/// null-entity guard.
		/// </summary>
		private void OnMoveClicked(INotification notification)
		{
			if (_entity != null)
			{
				_input.StartInputMode(new MoveEntityInputMode(_entity, false));
			}
		}

		private void OnFlipConfirm(ContextMenuButton button)
		{
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this,
																							new NotificationConfig(
																								typeof(StandardNotification),
																								new[]
																								{
																								new NotificationButton(
																									Loca.Get("alert_button_ok"),
																									OnFlipClicked)
																								},
																								new StandardNotificationData
																								{
																									Content =
																										flipConf.ConfirmText,
																									Icon = "error"
																								})));
		}

		/// <summary>
		/// Flip is called on the same mode instance after it has been started.
		/// </summary>
		private void OnFlipClicked(INotification notification)
		{
			if (_entity != null)
			{
				var mode = new MoveEntityInputMode(_entity, false);
				_input.StartInputMode(mode);
				mode.Flip();
			}
		}

		private void OnRemoveConfirm(ContextMenuButton button)
		{
			ServiceLocator.Instance.GetService<IMessageBus>().Publish(new ShowPopupMessage(this,
																							new NotificationConfig(
																								typeof(StandardNotification),
																								new[]
																								{
																								new NotificationButton(
																									Loca.Get("alert_button_ok"),
																									OnRemoveClicked)
																								},
																								new StandardNotificationData
																								{
																									Content =
																									    removeConf.ConfirmText,
																									Icon = "error"
																								})));
		}

		/// <summary>
		/// Always checks for removal, so a confirmed removal can still be refused by the entity's
		/// modules.
		/// </summary>
		private void OnRemoveClicked(INotification notification)
		{
			RemoveEntity(_entity, true);
		}

		/// <summary>
		/// Clicks are ignored while the menu is inactive. A CloseOnClick button closes the menu;
		/// any other click rebuilds every button so that enabled states and labels match the
		/// entity's current state.
		/// </summary>
		private void OnButtonClicked(ContextMenuButton button)
		{
			if (!gameObject.activeSelf)
				return;
			if (button != null && button.Config != null && button.Config.CloseOnClick)
			{
				Hide();
			}
			else
			{
				DeinitAllButtons();
				AddButtons();
			}
		}

		private void OnFlipClicked(ContextMenuButton button)
		{
			if (_entity != null)
			{
				var mode = new MoveEntityInputMode(_entity, false);
				_input.StartInputMode(mode);
				mode.Flip();
			}
		}

		private void OnMoveClicked(ContextMenuButton button)
		{
			if (_entity != null)
			{
				_input.StartInputMode(new MoveEntityInputMode(_entity, false));
			}
		}

		private void OnRemoveClicked(ContextMenuButton button)
		{
			RemoveEntity(_entity, true);
		}

		/// <summary>
		/// With no entity the menu just hides. The card stays null when there is no data provider.
		/// </summary>
		private void RefreshBase()
		{
			if (_entity == null)
			{
				Hide();
				return;
			}

			var provider =
				_entity.GetModules<IGameEntityDataProvider>().FirstOrDefault();

			var contextNameProvider = _entity.GetModule<IContextMenuNameProvider>();
			ICard card = null;
			if (provider != null)
			{
				card = _cardManager.GetCard(provider.CardId);
			}
			if (contextNameProvider != null && NameLabel != null)
			{
				NameLabel.text = contextNameProvider.GetName();
				NameLabel.gameObject.SetActive(true);
			}
			else if (NameLabel != null)
			{
				NameLabel.gameObject.SetActive(false);
			}

			// Animal entities use AnimalImage and others use Image. The unused image is always
			// cleared, so it never shows a previous entity's card or image name.
			var useAnimalImage = _entity.HasModule<AnimalDataProvider>();

			var image = useAnimalImage ? AnimalImage : Image;
			(useAnimalImage ? Image : AnimalImage).ImageName = string.Empty;
			(useAnimalImage ? Image : AnimalImage).Card = null;

			// A card image takes precedence; the image provider is only consulted when there is no
			// card or no image widget.
			if (image != null && card != null)
			{
				image.ImageName = string.Empty;
				image.Card = card;
			}
			else
			{
				var imageProvider = _entity.GetModule<GalsaNia.Quatatia.Input.ContextMenu.IContextMenuImageProvider>();

				if (image != null && imageProvider != null)
				{
					// The scale is raised to MaxScale only while ImageName is assigned, and the
					// earlier scale values are then put back.
					var scaleX = image.SpriteScaleX;
					var scaleY = image.SpriteScaleY;

					image.SpriteScaleX = imageProvider.MaxScale;
					image.SpriteScaleY = imageProvider.MaxScale;
					image.Card = null;


				    image.ImageName = imageProvider.ImageName;

					image.SpriteScaleX = scaleX;
					image.SpriteScaleY = scaleY;
				}
			}

			var smileyProvider = _entity.GetModule<IContextMenuSmileyProvider>();
			if (Smiley != null)
			{
				Smiley.gameObject.SetActive(smileyProvider != null);
			    if (smileyProvider != null)
				{
					// The sprite name is chosen from the provider's happiness value, and Update is
					// called right after assigning it.
					Smiley.spriteName = Smileys.GetSmiley(smileyProvider.GetHappyness());
					Smiley.Update();
				}
			}

			// The config is cleared when there is no provider, so a previous entity's special
			// button does not linger.
			var specialButtonProvider = _entity.GetModule<IContextMenuSpecialButtonProvider>();
			if (SpecialButton != null)
			{
				SpecialButton.gameObject.SetActive(specialButtonProvider != null);
				if (specialButtonProvider != null)
				{
					SpecialButton.Config = specialButtonProvider.GetSpecialButton();
				}
				else
				{
					SpecialButton.Config = null;
				}
			}

			var genderProvider = _entity.GetModule<IContextMenuGenderProvider>();

			if (GenderSprite != null)
			{
				GenderSprite.gameObject.SetActive(genderProvider != null);

				if (genderProvider != null)
				{
					GenderSprite.spriteName = AnimalGender.GetIcon(genderProvider.GetGender(),genderProvider.IsBaby());

					// The localization key is built from the gender's TypeString.
					string genderString = _loca.GetString("tt_context_menu_gender_" + genderProvider.GetGender().TypeString);
					if (genderProvider.IsBaby())
					{
						var adultName = card.Translation;
						var mod = _entity.GetModule<BabyModule>();

						// Time left until adulthood; a missing AdultDate gives zero. With 1.5 days
						// and 3 minutes 4 seconds left, the result is days 1, hours 12, minutes 3,
						// seconds 4, because TotalDays is truncated and Hours holds only the
						// remainder after whole days.
						var seconds = (mod.Data.AdultDate ?? DateTime.Now).Subtract(DateTime.Now);
						GenderToolTip.Text = _loca.GetString("tt_context_menu_gender_baby", "gender", genderString, "animal_name", adultName, "days", ((int)seconds.TotalDays)+string.Empty, "hours", seconds.Hours+string.Empty, "minutes", seconds.Minutes+string.Empty, "seconds", seconds.Seconds+string.Empty);
					}
					else
					{
						GenderToolTip.Text = genderString;
					}
				}
			}
		}

		/// <summary>
		/// The top-level call creates the batch list and owns the resume. Recursive calls share
		/// that list, so each batch is paused once and resumed only after the whole tree of
		/// entities is removed.
		/// </summary>
		private void RemoveEntity(GameEntity entity, bool @checked, List<ExecutionBatch> pausedbatches = null)
		{
			if (entity == null)
				return;
			var initialScope = false;
			if (pausedbatches == null)
			{
				pausedbatches = new List<ExecutionBatch>();
				initialScope = true;
			}
			if (@checked)
			{
				// Each ICanCancelEntityRemoval module is asked, and every refusal shows its reason
				// as a scrolling message at the entity's cell. The ToList forces a single
				// evaluation, so each module is queried once; one refusal is enough to abort with
				// nothing removed.
				var cancelResults =
					entity.GetModules<ICanCancelEntityRemoval>().Select(each => each.GetCancelResult()).Where(
						each => !each.CanEntityBeRemoved);
				var messages = cancelResults.Select(
					each => new ShowScrollingMessageMessage(typeof(ContextMenuBase), each.ReasonDisplay, Color.white, entity.Spatial.Cell, new Vector2())).ToList();
				foreach (var item in messages)
				{
					_bus.Publish(item);
				}
				if (messages.Count > 0)
					return;
			}

			var enclosureContainerModule = entity.GetModule<EnclosureContainerModule>();
			if (enclosureContainerModule != null)
			{
				// The contained units are copied to an array so the loop never iterates the live
				// collection while children are removed. Children skip the cancel checks, so only
				// the parent's modules can veto.
				foreach (var unit in enclosureContainerModule.ContainedUnits.ToArray())
				{
					RemoveEntity(unit, false, pausedbatches);
				}
			}

			var provider = entity.GetModules<IGameEntityDataProvider>().First();
			// The Contains check stops a batch shared by several entities from being paused twice.
			if (provider.StandardExecutionBatch != null && !pausedbatches.Contains(provider.StandardExecutionBatch))
			{
				provider.StandardExecutionBatch.Pause();
				pausedbatches.Add(provider.StandardExecutionBatch);
			}
			// Removal is committed through the data provider before the entity manager drops the
			// entity.
			provider.CommitEntityRemoval();
			entity.EntityManager.RemoveEntity(entity);

			// Only the outermost call resumes the batches, once the parent and all contained units
			// are gone.
			if (initialScope)
			{
				foreach (var box in pausedbatches)
				{
					box.Resume();
				}
			}
		}
	}
}
