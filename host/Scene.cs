// The scene the game expects, built as the engine would load it from the editor: the Bootstrap object
// (inactive until its components and fields are in place, so Awake finds them), its camera, sound
// sources and admin login panel, then the HUD components the game's jobs start from. HUD art comes
// from prefabs that are not here, so each HUD object is a blank placeholder whose widget fields the
// engine fills with blank placeholder widgets.
using System.Linq;
using Alvario.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Moods;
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
			// The sale's widgets sit in its background, which the button hides while no sale runs.
			var sale = Hud<BlackFridayButton>( hud.transform, "BlackFridayButton" );
			Prefabs.Into( sale.BackgroundTransform, sale.CoinsLabel, sale.DescriptionLabel, sale.Icon, sale.StartTimerLabel, sale.BackgroundTexture );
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
			BuildParkViews( uiRoot.transform, hud.transform, camera.GetComponent<Camera>() );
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
		/// What the scene shows of the park: its camera (the main camera, turned the way the pins face
		/// it), the render layers that draw the park's objects with their pins (and answer the touch's
		/// hit test) and the scatter around the park, the visitors' mood smileys and the scrolling
		/// texts over the park, the HUD's park happiness, and the loading screen (shown from the start
		/// until the park is loaded).
		/// </summary>
		static void BuildParkViews( Transform uiRoot, Transform hud, Camera uiCamera )
		{
			Transform park = GameObject.Find( "Park" ).transform;
			var gameCamera = Child<Camera>( park.gameObject, "Camera" );
			gameCamera.tag = "MainCamera";
			gameCamera.transform.rotation = Quaternion.Euler( 30, -45, 0 );
			var pinBackgrounds = new Sprite[4];
			for ( int i = 0; i < pinBackgrounds.Length; i++ )
			{
				pinBackgrounds[i] = BlankSprite( "pin_background" + i );
			}
			foreach ( EntityRenderComponent render in new[] { Layer<EntityRenderComponent>( park ), Layer<GalsaNia.Quatatia.Modules.Scatter.ScatterRenderComponent>( park ) } )
			{
				render.PinSprites = new Sprite[0];
				render.PinBase = BlankSprite( "pin_base" );
				render.PinBaseSprites = pinBackgrounds;
				render.PinFullSizeMultiplyer = 1f;
				render.PinBaseSizeMultiplyer = 1f;
				render.PinIconSizeMultiplyer = 1f;
				render.SpriteMaterial = new Material( Shader.Find( "Sprites/Default" ) );
			}

			var smileys = Child<SmileyManager>( uiRoot.gameObject, "SmileyManager" );
			smileys.SmileyPrefab = GameObject.CreatePlaceholder( "Smiley" );
			smileys.GameCam = gameCamera;
			smileys.UICam = uiCamera;
			smileys.lifetime = 3f;
			var texts = Child<ScrollingTextManager>( uiRoot.gameObject, "ScrollingTextManager" );
			texts.GameCamera = gameCamera;
			texts.UiCamera = uiCamera;
			texts.TextPrefab = GameObject.CreatePlaceholder( "ScrollingText" );
			Hud<VisitorHappynessSprite>( hud, "VisitorHappynessSprite" ).SpriteNames = new[] { Happyness.SAD, Happyness.NEUTRAL, Happyness.HAPPY, Happyness.VERY_HAPPY }.Select( Smileys.GetSmiley ).ToArray();
			Hud<GalsaNia.Quatatia.Modules.Windows.Scripts.LoadingScreen>( uiRoot, "LoadingScreen" ).DotDelay = 0.5f;
		}

		/// <summary>
		/// A blank sprite of the size of a pin (one park cell), as the hit test measures it.
		/// </summary>
		static Sprite BlankSprite( string name )
		{
			Sprite sprite = Sprite.Create( new Texture2D( 100, 100 ), new Rect( 0, 0, 100, 100 ), new Vector2( 0.5f, 0.5f ) );
			sprite.name = name;
			return sprite;
		}

		/// <summary>
		/// A render layer of the park: its object with the sprite animator that the layer draws with.
		/// </summary>
		static T Layer<T>( Transform park ) where T : Component
		{
			GameObject layer = Child<MasterSpriteAnimatorComponent>( park.gameObject, typeof( T ).Name ).gameObject;
			return layer.AddComponent<T>();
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
