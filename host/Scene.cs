// The scene the game expects, built as the engine would load it from the editor: the Bootstrap object
// (inactive until its components and fields are in place, so Awake finds them), its camera, sound
// sources and admin login panel, then the HUD components the game's jobs start from. HUD art comes
// from prefabs that are not here, so each HUD object is a blank placeholder whose widget fields the
// engine fills with blank placeholder widgets.
using Alvario.Modules.Notifications;
using UnityEngine;

namespace GameHost
{
	public static class Scene
	{
		/// <summary>Text the admin panel's URL input shows while empty.</summary>
		public const string UrlHint = "server url";

		/// <summary>Button slots of the entity context menu (base buttons and the most a module adds).</summary>
		const int MenuButtons = 8;

		public static Bootstrap Build()
		{
			Prefabs.Register();
			var uiRoot = new GameObject( "UIRoot" );

			var camera = new GameObject( "Camera" );
			camera.transform.parent = uiRoot.transform;
			camera.AddComponent<Camera>();

			var sounds = new GameObject( "SoundEffects" );
			sounds.AddComponent<AudioSource>();
			sounds.AddComponent<AudioSource>();

			var go = new GameObject( "Bootstrap" );
			go.SetActive( false );
			go.AddComponent<UnityLogger>();
			go.AddComponent<UniWebMessageQueue>();
			go.AddComponent<WWWResourceLoader>();
			go.AddComponent<ResourcesResourceLoader>();
			go.AddComponent<AllResourcesResourceLoader>();
			go.AddComponent<NotificationModule>();
			go.AddComponent<DBCache>();
			CrossPromotionScene.Add( go );
			var bootstrap = go.AddComponent<Bootstrap>();
			bootstrap.NguiCamera = camera;
			bootstrap.SoundEffectSource = sounds;
			bootstrap.FakeDeviceLanguage = SystemLanguage.German;
			bootstrap.AdminLoginPanel = BuildAdminLogin( uiRoot.transform );

			// The debug panel records requests from the first one on, so it exists before Bootstrap wakes.
			var debugPanel = Hud<DebugPanel>( uiRoot.transform, "DebugPanel" );
			debugPanel.Background.SetActive( false );

			// The screenshot overlay (hidden until a share or contest screenshot) and the camera it
			// captures with, drawing into a render texture of the screen's shape.
			Hud<ScreenshotOverlay>( uiRoot.transform, "ScreenshotOverlay" ).Background.SetActive( false );
			Hud<ScreenshotUtil>( uiRoot.transform, "ScreenshotUtil" ).ScreenshotTexture = new RenderTexture( 1200, 675, 16 );

			go.SetActive( true );

			var hud = new GameObject( "HUD" );
			hud.transform.parent = uiRoot.transform;
			// The side column finds its buttons among its children.
			Transform column = Hud<ScrollButtonBehaviour>( hud.transform, "ScrollButtons" ).transform;
			Hud<MenuButtons>( hud.transform, "MenuButtons" );
			Hud<BalanceWidget>( hud.transform, "BalanceWidget" );
			Hud<VisitorCountLabel>( hud.transform, "VisitorCountLabel" );
			Hud<BargainButton>( column, "BargainButton" );
			Hud<BlackFridayButton>( hud.transform, "BlackFridayButton" );
			Hud<SeasonEventButton>( hud.transform, "SeasonEventButton" );
			Hud<LevelChallengeButton>( column, "LevelChallengeButton" );
			Hud<BreedingTaskButton>( column, "BreedingTaskButton" );
			Hud<FirstPremiumWidget>( hud.transform, "FirstPremiumWidget" );
			Hud<CrossPromoButton>( column, "CrossPromoButton" );
			// The HUD of a friend park visit (its return button and the gift shop's button).
			var visit = Hud<FriendVisitUi>( hud.transform, "FriendVisitUi" );
			Child<FriendGiftshopButton>( visit.gameObject, "GiftshopButton" );
			// The buttons along the park's edges that buy an expansion; built when the park arrives.
			Hud<GalsaNia.Quatatia.Park.Scripts.ParkExpansions>( uiRoot.transform, "ParkExpansions" );
			BuildParkTouch( uiRoot.transform );
			return bootstrap;
		}

		/// <summary>
		/// The entity menu that a touch on the park opens (hidden until then; its button slots show
		/// their sprite), and the park's touch controller (the device's `tap X Y`).
		/// </summary>
		static void BuildParkTouch( Transform parent )
		{
			var menu = Object.Instantiate( GameObject.CreatePlaceholder( "ContextMenu" ) );
			menu.name = "ContextMenu";
			menu.transform.parent = parent;
			menu.SetActive( false );
			var contextMenu = menu.AddComponent<Galsania.Quatatia.Input.Scripts.ContextMenuBase>();
			contextMenu.Buttons = new GalsaNia.Quatatia.Input.ContextMenu.ContextMenuButton[MenuButtons];
			for ( int i = 0; i < MenuButtons; i++ )
			{
				contextMenu.Buttons[i] = Child<UISprite>( menu, "Button" + i ).gameObject.AddComponent<GalsaNia.Quatatia.Input.ContextMenu.ContextMenuButton>();
			}
			contextMenu.SpecialButton.gameObject.AddComponent<UISprite>();
			menu.SetActive( true );
			new GameObject( "Park" ).AddComponent<GalsaNia.Quatatia.Input.Scripts.ParkTouchController>();
		}

		/// <summary>
		/// The desktop build's login panel: device id, language, live toggle and the server URL input.
		/// Inactive until Bootstrap.Start shows it.
		/// </summary>
		static Transform BuildAdminLogin( Transform parent )
		{
			var panel = new GameObject( "AdminLoginPanel" );
			panel.transform.parent = parent;
			panel.SetActive( false );
			var login = panel.AddComponent<AdminLogin>();
			login.DeviceIdLabel = Child<UILabel>( panel, "DeviceIdLabel" );
			login.DeviceIdLabel.text = string.Empty;
			login.DropDownList = Child<UIPopupList>( panel, "DropDownList" );
			login.DropDownList.items.AddRange( new[] { "German", "English" } );
			login.DropDownList.value = "German";
			login.LangugeLabel = Child<UILabel>( panel, "LanguageLabel" );
			login.LangugeLabel.text = "German";
			login.liveToggle = Child<UIToggle>( panel, "LiveToggle" );
			login.FakeUrl = Child<UIInput>( panel, "FakeUrl" );
			login.FakeUrl.label = Child<UILabel>( login.FakeUrl.gameObject, "Label" );
			login.FakeUrl.defaultText = UrlHint;
			return panel.transform;
		}

		static T Child<T>( GameObject parent, string name ) where T : Component
		{
			var go = new GameObject( name );
			go.transform.parent = parent.transform;
			return go.AddComponent<T>();
		}

		static T Hud<T>( Transform parent, string name ) where T : Component
		{
			var go = Object.Instantiate( GameObject.CreatePlaceholder( name ) );
			go.name = name;
			go.transform.parent = parent;
			return go.AddComponent<T>();
		}
	}
}
