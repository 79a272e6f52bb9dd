/*
 * Boots the game and keeps it running as a Unity component. Awake builds a config and a service
 * locator, registers services and hooks their completion callbacks. On mobile or in the editor,
 * Start calls InitStartup, which reloads the config, subscribes to bus messages and requests the
 * cache date. A chain of callbacks then follows: GetLastRecacheDateOnComplete loads localization;
 * once the game version is validated, app settings, content location and the manifest are fetched
 * in turn. Update polls preload progress and then logs in, and OnLoggedIn creates the managers and
 * initializes them. Errors published as TerminateGameMessage are shown after a 0.5 s delay by
 * Update, which deinitializes the app.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Text;
using GalsaNia.Core.Application;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Resources;
using GalsaNia.Core.Service;
using GalsaNia.Core.Util;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Modules.Achievements;
using GalsaNia.Quatatia.Modules.Booster;
using GalsaNia.Quatatia.Modules.Breeding;
using GalsaNia.Quatatia.Modules.CardParts;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Employees;
using GalsaNia.Quatatia.Modules.Error;
using GalsaNia.Quatatia.Modules.Friends;
using GalsaNia.Quatatia.Modules.Friends.Ignore;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Modules.Sound;
using GalsaNia.Quatatia.Modules.StoryTasks;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Modules.Trash;
using GalsaNia.Quatatia.Modules.Tutorial;
using GalsaNia.Quatatia.Modules.Visitors;
using GalsaNia.Quatatia.Modules.Windows.Scripts;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.BW.Game.Unity.DebugView;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Alvario.Modules.Core;
using Alvario.Modules.CrossPromotion;
using Alvario.Modules.Notifications;
using UnityEngine;
using Logger = GalsaNia.Core.Utils.Logger;

/// <summary>
/// Scene-level singleton and coroutine host; it registers itself as the ICoroutineStarter so
/// services can run coroutines on this component.
/// </summary>
public class Bootstrap : MonoBehaviour, ICoroutineStarter
{
	#region Constants

	public const string ANDROID_ID = "YOUR_ANDROID_APP_ID";
	public const string APPLE_ID = "YOUR_APPLE_APP_ID";

	/// <summary>
	/// Set from the config's "cdn/baseurl" value in both BaseInit and InitStartup, so the value
	/// from InitStartup replaces the earlier one.
	/// </summary>
	public static string CdnUrl;

	/// <summary>
	/// Sent to the server as the content-location request; Version.ToString on these three parts
	/// gives "1.9.13".
	/// </summary>
	public static readonly Version GameVersion = new Version( 1, 9, 13 );

	#endregion


	#region Editor Public Members

	public GameObject NguiCamera;

	/// <summary>
	/// Read by LoadConfigText: when true, the "config" asset is loaded instead of "config_dev" in
	/// every kind of build.
	/// </summary>
	[Header( "-----------------------------------", order = 1 )] [Space( 10, order = 0 )] [Header( "Connect app to DEV or LIVE server", order = 2 )] [Tooltip("Release build allways connects to LIVE server")]
	public bool connectToLive;

	/// <summary>
	/// Passed unchanged to IUserManager.Login once preloading finishes.
	/// </summary>
	[Header( "Fake Device ID for log in other accounts", order = 4 )] [Header( "-----------------------------------", order = 3 )] [Tooltip( "Only works in Editor" )]
	public string fakeDeviceId;

	/// <summary>
	/// Its enum name, such as "English", is used as the language for every LoadLoca call and for
	/// Login.
	/// </summary>
	[Header("Fake Device Language for Testing", order = 7)] [Space(10, order = 6)] [Header("-----------------------------------", order = 5)] [Tooltip("Only works in Editor")]
	public SystemLanguage FakeDeviceLanguage;

	/// <summary>
	/// Checked once in Awake to decide whether the Garbage coroutine starts, and again on each pass
	/// of that coroutine.
	/// </summary>
	[Space( 10, order = 9 )] [Header( "-----------------------------------", order = 8 )]
	public bool LogGarbage;

	/// <summary>
	/// Produces a single garbage report on the next pass and is then reset to false by the
	/// coroutine.
	/// </summary>
	public bool LogGarbageOnce;

	/// <summary>
	/// All AudioSource components on this object are handed to the sound manager in BaseInit.
	/// </summary>
	public GameObject SoundEffectSource;

	#endregion


	#region Public Members

	/// <summary>
	/// Raised from PauseGame each time the game actually resumes, after the welcome-back popup and
	/// the resume message.
	/// </summary>
	public event EventHandler OnResumeGame;

	/// <summary>
	/// Holds the first Bootstrap that woke; a later instance leaves it unchanged.
	/// </summary>
	public static Bootstrap Instance { get; private set; }

	/// <summary>
	/// When true, OnGUI draws a button in the lower-right corner that toggles the debug panel.
	/// </summary>
	public static bool DebugAccess { get; set; }

	/// <summary>
	/// Starts as a one-entry default in BaseInit and is replaced entirely by the server's
	/// dictionary in GetAppSettingsOnComplete.
	/// </summary>
	public Dictionary<string, int> AppSettings { get; private set; }

	/// <summary>
	/// When non-empty at InitStartup, the fake config template is used with all server URLs rebased
	/// onto this value.
	/// </summary>
	public string FakeUrl { get; set; }

	#endregion


	#region Private Members

	/// <summary>
	/// Logger messages collected for the on-screen debug console; nothing is queued unless the
	/// config enables "debug/console".
	/// </summary>
	private readonly Queue<string>		_messages = new Queue<string>();

	/// <summary>
	/// Gates PauseGame; pause and focus changes are ignored until this is set by login or an
	/// AllInitializedMessage.
	/// </summary>
	private          bool					_allInitialized;
	private          bool					_attemptingRestart;
	/// <summary>
	/// Created in BaseInit and replaced in InitStartup; Reconfigure and the WWW loader read
	/// whichever instance is current.
	/// </summary>
	private          ServiceConfig			_config;
	private          bool					_debugConsole;
	private          IMessageBus			_eventBus;
	private          ILocalization			_loca;
	private          IManifestLoader		_manifestLoader;
	private          MemoryData				_memoryData;
	private          bool					_paused;
	private          Vector2				_scrollPosition;
	private          ServiceManager			_serviceLocator;
	private          IUpdater				_updater;
	private          WWWResourceLoader		_wwwLoader;
	/// <summary>
	/// Last terminate message accepted by OnTerminateGame, read by Update when the error timer runs
	/// out.
	/// </summary>
	private          TerminateGameMessage	error;
	private          IResourceManager		resourceManager;
	/// <summary>
	/// Set once a manifest is handed to the manifest loader; together with preloadDone it lets
	/// Update call Login a single time.
	/// </summary>
	private          bool					resourceLoadingStartet;
	private          bool					preloadDone;

	#endregion


	#region ICoroutineStarter Members

	/// <summary>
	/// Hides MonoBehaviour.StartCoroutine for this interface; calls inside this class, such as the
	/// LoadManifest start, also land here. The base call is explicit so the method doesn't call
	/// itself.
	/// </summary>
	public void StartCoroutine( IEnumerator coroutine )
	{
		base.StartCoroutine( coroutine );
	}

	/// <summary>
	/// Same as StartCoroutine but returns the Coroutine handle so callers can stop or yield on it.
	/// </summary>
	public Coroutine GetNewCouroutine( IEnumerator coroutine )
	{
		return base.StartCoroutine( coroutine );
	}

	#endregion

	#region Protected

	/// <summary>
	/// Startup wiring that runs from Awake. The error hook goes first so failures during setup are
	/// already reported. The Activated handler is attached before any service is requested, so
	/// every object the locator creates is caught by ServiceLocator_Activated.
	/// </summary>
	protected virtual void BaseInit()
	{
		RegisterForErrors();
		
		// Default used until the server's app settings arrive and replace it.
		AppSettings = new Dictionary<string, int>
		{
			{ "reserveMemory", 256*1024}
		};

		SoundManager.SetMusic();
		SoundManager.SetSound();

		Logger.LoggingMessage += Logger_LoggingMessage;

		_config = CreateServiceConfig();
		
		// Picks "config" or "config_dev" by build type; InitStartup loads it again later, and may
		// use the fake config there instead.
		_config.LoadConfig(LoadConfigText().text);

		CdnUrl = _config.GetValue( "cdn/baseurl" );
		_debugConsole = _config.GetValue( "debug/console" ) == "true";

		_serviceLocator = new ServiceManager();

		// Published globally so code that uses ServiceLocator.Instance, including
		// RegisterResourceLoaders, resolves from this manager.
		ServiceLocator.Instance = _serviceLocator;

		_serviceLocator.Activated += ServiceLocator_Activated;

		_serviceLocator.RegisterInstance<IWebMessageQueue>( "WebMessageQueue", GetComponent<UniWebMessageQueue>() );
		// A null name registers this component as the default ICoroutineStarter.
		_serviceLocator.RegisterInstance<ICoroutineStarter>( null, this );

		_config.ConfigureServiceLocator( _serviceLocator );
		_config.RegisterManifestLoaders( _serviceLocator );

		// These lookups depend on ConfigureServiceLocator having run in the previous lines.
		_updater = _serviceLocator.GetService<IUpdater>();
		_loca = _serviceLocator.GetService<ILocalization>();
		_manifestLoader = _serviceLocator.GetService<IManifestLoader>();
		resourceManager = _serviceLocator.GetService<IResourceManager>();

		AudioSource[] srcList = SoundEffectSource.GetComponents<AudioSource>();
		_serviceLocator.GetService<ISoundManager>().SetAudioSource(srcList);

		// Callback chain for startup: recache date, then app settings, then content location. The
		// start-data handler fills the other services from one batched response.
		_serviceLocator.GetService<UserService>().getContentLocation.OnComplete += ContentLocationOnComplete;
		_serviceLocator.GetService<UtilService>().getLastRecacheDate.OnComplete += GetLastRecacheDateOnComplete;
		_serviceLocator.GetService<UserService>().getStartData.OnComplete += GetStartDataOnComplete;
		_serviceLocator.GetService<UserService>().getAppSettings.OnComplete += GetAppSettingsOnComplete;

		// A missing notification or cross-promotion component is tolerated; startup continues without
		// the module.
		try
		{
			ModuleManager.RegisterModule<INotificationModule>(GetComponent<Alvario.Modules.Notifications.INotificationModule>());
			CrossPromotionModule crossPromotion = ModuleManager.RegisterModule(GetComponent<CrossPromotionModule>());
			crossPromotion.OnOpenCrossPromotion += OnOpenCrossPromotion;
			crossPromotion.OnCloseCrossPromotion += OnCloseCrossPromotion;
		}
		catch (Exception)
		{
		}
	}

	#region Cross Promotion

	/// <summary>
	/// Hides the NGUI camera while the cross-promotion view is open; OnCloseCrossPromotion shows it
	/// again.
	/// </summary>
	private void OnOpenCrossPromotion()
	{
		NguiCamera.SetActive(false);
	}

	private void OnCloseCrossPromotion()
	{
		NguiCamera.SetActive(true);
	}

	#endregion


	/// <summary>
	/// Copies each part of the batched start-data response into the matching service call, so later
	/// requests to those services are answered from these results. Account settings are requested
	/// only once every result is in place.
	/// </summary>
	private void GetStartDataOnComplete(StartDataResponse response)
	{
		#region Services

		UserService userService = _serviceLocator.GetService<UserService>();
		AchievementService achievementService = _serviceLocator.GetService<AchievementService>();
		BoosterService boosterService = _serviceLocator.GetService<BoosterService>();
		BreedingService breedingService = _serviceLocator.GetService<BreedingService>();
		PaymentService paymentService = _serviceLocator.GetService<PaymentService>();
		CardPartService cardPartService = _serviceLocator.GetService<CardPartService>();
		ParkService parkService = _serviceLocator.GetService<ParkService>();
		BargainService bargainService = _serviceLocator.GetService<BargainService>();
		EmployeeService employeeService = _serviceLocator.GetService<EmployeeService>();
		CardService cardService = _serviceLocator.GetService<CardService>();
		SeasonEventService seasonEventService = _serviceLocator.GetService<SeasonEventService>();
		StoryTaskService storyTaskService = _serviceLocator.GetService<StoryTaskService>();
		TaskService taskService = _serviceLocator.GetService<TaskService>();
		TutorialService tutorialService = _serviceLocator.GetService<TutorialService>();
		FriendsService friendsService = _serviceLocator.GetService<FriendsService>();

		#endregion

		userService.getAccountSettings.SetResult(response.GetAccountSettings);
		achievementService.getAchievements.SetResult(response.GetAchievements);
		userService.getAnimalActions.SetResult(response.GetAnimalActions);
		userService.getBalance.SetResult(response.GetBalance);
		boosterService.getBoosterCount.SetResult(response.GetBoosterCountResponse);
		breedingService.getBreedingSlots.SetResult(response.GetBreedingSlots);
		paymentService.getBuyOptions.SetResult(response.GetBuyOptions);
		cardPartService.getCardParts.SetResult(response.GetCardParts);
		parkService.getCompleteParkOfUser.SetResult(response.GetCompleteParkOfUser);
		bargainService.getCurrentBargain.SetResult(response.GetCurrentBargain);
		employeeService.getEmployees.SetResult(response.GetEmployees);
		employeeService.getEmployeeSlots.SetResult(response.GetEmployeeSlots);
		// The park-state result comes from the response's foreign park state field.
		parkService.getParkState.SetResult(response.GetForeignParkState);
		userService.getLevelInfo.SetResult(response.GetLevelInfo);
		cardService.getLibraryCards.SetResult(response.GetLibraryCards);
		userService.getNotifications.SetResult(response.GetNotifications);
		parkService.getParkSimulation.SetResult(response.GetParkSimulation);
		userService.getPaymentOnceConfig.SetResult(response.GetPaymentOnceConfig);
		seasonEventService.getSeasonalEvents.SetResult(response.GetseSeasonalEvents);
		userService.getStatistics.SetResult(response.GetStatistics);
		storyTaskService.getStoryTasksInfo.SetResult(response.GetStoryTasksInfo);
		taskService.getTasks.SetResult(response.GetTasks);
		tutorialService.getTutorialProgress.SetResult(response.GetTutorialProgres);
		cardService.getUnlockCardPrice.SetResult(response.GetUnlockCardsPrice);
		friendsService.getUnreadMessageCount.SetResult(response.GetUnreadMeassageCount);
		achievementService.getUserAchievements.SetResult(response.GetUserAchievementsResponse);
		taskService.getUserTasksAndProgress.SetResult(response.GetUserTaskAndProgress);

		userService.GetAccountSettings();
	}

	/// <summary>
	/// Starts from the fake template and points the CDN at FakeUrl + "/assets/", the endpoint at
	/// FakeUrl + "/jsonrpc.php" and the cross-promotion lists at FakeUrl + "/".
	/// </summary>
	private IGraphSerializer LoadFakeConfig()
	{
		IGraphSerializer result;
		var cfgNew = Resources.Load<TextAsset>("config_fake");
		XmlGraphSerializerFactory factory = new XmlGraphSerializerFactory();

		result = factory.CreateSerializer( "config", cfgNew.text );

		result.GetChildNode( "cdn/baseurl" ).Text = FakeUrl + "/assets/";
		result.GetChildNode( "remote/endpoint" ).Text = FakeUrl + "/jsonrpc.php";
		result.GetChildNode( "crosspromo/baseurl" ).Text = FakeUrl + "/";
		return result;
	}

	/// <summary>
	/// Chooses between the live and dev config. For example, a release build on a phone loads
	/// "config"; a debug build, or a release build on desktop, loads "config_dev" unless
	/// connectToLive is set.
	/// </summary>
	private TextAsset LoadConfigText()
	{
		TextAsset textAsset;
		if(!UnityEngine.Debug.isDebugBuild && Application.isMobilePlatform || connectToLive)
		{
			textAsset = Resources.Load<TextAsset>("config");
		}
		else
		{
			textAsset = Resources.Load<TextAsset>("config_dev");
		}
		return textAsset;
	}

	/// <summary>
	/// The response is parsed as an integer and becomes the cache's version key, so a value that
	/// isn't an integer makes int.Parse throw here. Localization is then loaded for
	/// FakeDeviceLanguage.
	/// </summary>
	private void GetLastRecacheDateOnComplete(JToken response)
	{
		DBCache.Instance.CacheVersionKey = int.Parse( response.ToString() );
		_serviceLocator.GetService<ILocalization>().LoadLoca(FakeDeviceLanguage.ToString());
	}

	/// <summary>
	/// Replaces the default settings wholesale, so keys the server leaves out, including
	/// "reserveMemory", are gone afterwards.
	/// </summary>
	private void GetAppSettingsOnComplete(JToken response)
	{
		AppSettings = response.ToObject<Dictionary<string, int>>();
		_serviceLocator.GetService<UserService>().GetContentLocation( GameVersion.ToString() );
	}

	/// <summary>
	/// Loaders and type handlers must be registered before the manifest loads, because the
	/// manifest's resources are resolved through them.
	/// </summary>
	private void ContentLocationOnComplete(JToken content)
	{
		var url = content["url"].ToString();
		RegisterResourceLoaders( _serviceLocator );

		StartCoroutine( LoadManifest(url) );
	}

	/// <summary>
	/// Fetches the main manifest from "manifest.xml" directly under the given URL, so the URL needs
	/// to end in a separator. Outside the editor, a cached copy is used when the cache version
	/// still matches. Otherwise the manifest is downloaded and cached.
	/// </summary>
	private IEnumerator LoadManifest( string url )
	{
		url += "manifest.xml";

		bool cached = false;
		
		// The editor never reads from or writes to the cache, so it always downloads.
		if( !Application.isEditor && DBCache.Instance.CheckVersion())
		{
			List<string> result = DBCache.Instance.Fetch<string>( DBCache.Table.Assets, out cached, url);
			if(cached)
			{
				// Fetch returns a list; only its first entry is treated as the manifest text.
				_manifestLoader.LoadManifest( result.First() );
				resourceLoadingStartet = true;
			}
		}

		if(cached)
		{
			yield break;
		}

		var www = new WWW( url );
		//Have to use coroutine for yield of a WWW object. Action method callbacks (like www.Loaded) don't work since they are sometimes called on a different thread.
		yield return www;

		if( null == www.error )
		{
			string mainManifest = www.text;

			if( !Application.isEditor )
			{
				DBCache.Instance.Insert<string>( DBCache.Table.Assets, mainManifest, url );
			}

			_manifestLoader.LoadManifest( mainManifest );
			resourceLoadingStartet = true;
		}
		else
		{
			// A failed download ends the startup chain with a communication fault; in debug builds
			// Update shows the raw WWW error in the popup.
			_eventBus.Publish(new TerminateGameMessage(this, TerminateError.CriticalCommunicationFault, new WebError {message = www.error}));
		}
	}

	/// <summary>
	/// Requests each manager once so the locator creates it. Each creation passes through
	/// ServiceLocator_Activated, which registers initializables and updatables, so this must run
	/// before IInitializer.InitializeAll in OnLoggedIn.
	/// </summary>
	protected virtual void Create()
	{
		// Obtain all singletons for instance creation.
		_serviceLocator.GetService<IGameConstants>();
		_serviceLocator.GetService<IFactoryManager>();
		_serviceLocator.GetService<IInstanceManager>();
		_serviceLocator.GetService<ICardManager>();
		_serviceLocator.GetService<VisitorManager>();
		_serviceLocator.GetService<TrashManager>();
		_serviceLocator.GetService<IAchievementManager>();
		_serviceLocator.GetService<IMiniTaskManager>();
		_serviceLocator.GetService<IBreedingManager>();
		_serviceLocator.GetService<IFriendsManager>();
		_serviceLocator.GetService<IgnoreService>();
		_serviceLocator.GetService<IgnoreManager>();
		_serviceLocator.GetService<ITutorialManager>();
		_serviceLocator.GetService<IStoryTaskManager>();
		_serviceLocator.GetService<IEmployeeManager>();
		_serviceLocator.GetService<IStatistics>();
		_serviceLocator.GetService<IStatActionProvider>();
		_serviceLocator.GetService<GalsaNia.Quatatia.Modules.Rewards.IRewardManager>();
		_serviceLocator.GetService<ICardPartManager>();
		_serviceLocator.GetService<ITradeManager<ICard>>();
		_serviceLocator.GetService<IBoosterManager>();
		_serviceLocator.GetService<NewsManager>();
		_serviceLocator.GetService<ParkSimulator>();
		_serviceLocator.GetService<RatingManager>();
		_serviceLocator.GetService<SeasonEventService>();
		_serviceLocator.GetService<SeasonEventManager>();
		_serviceLocator.GetService<BargainService>();
		_serviceLocator.GetService<BargainManager>();
		_serviceLocator.GetService<BreedingTaskManager>();
		_serviceLocator.GetService<FacebookIntegrationManager>();
		_serviceLocator.GetService<VotingManager>();
		_serviceLocator.GetService<BlackFridayManager>();
		_serviceLocator.GetService<LevelChallengeManager>();
		_serviceLocator.GetService<EventService>();
		_serviceLocator.GetService<MiniEventManager>();
		_serviceLocator.GetService<PushNotificationManager>();
	}

	/// <summary>
	/// Hook for subclasses that need their own ServiceConfig; BaseInit and InitStartup both build
	/// through it.
	/// </summary>
	protected virtual ServiceConfig CreateServiceConfig()
	{
		return new ServiceConfig();
	}

	#endregion


	#region Static Methods

	/// <summary>
	/// Keeps forcing full collections until one pass frees nothing measurable, then returns the
	/// total freed, in whole kilobytes. Example: 5000 bytes before and 4000 after, then 4000 and
	/// 4000, totals 1000 bytes, which is 0 KB after integer division.
	/// </summary>
	private static int CollectAllGarbageReturnsCollectedKb()
	{
		// oldCount starts at MaxValue and newCount at 0, so the loop body always runs at least
		// once.
		long oldCount = long.MaxValue, newCount = 0, totalCollected = 0;

		while ( oldCount != newCount )
		{
			oldCount = GC.GetTotalMemory( false );
			GC.Collect( GC.MaxGeneration, GCCollectionMode.Forced );
			GC.WaitForPendingFinalizers();
			newCount = GC.GetTotalMemory( true );
			totalCollected += oldCount - newCount;
		}

		return (int)( totalCollected / 1024 );
	}

	#endregion

	#region MonoBehaviour

	/// <summary>
	/// BaseInit runs even when Instance was already set by another Bootstrap.
	/// </summary>
	private void Awake()
	{
		if ( Instance == null )
		{
			Instance = this;
		}

		BaseInit();

		if( LogGarbage )
		{
			StartCoroutine( Garbage() );
		}

		_memoryData = new MemoryData();
	}

	/// <summary>
	/// In the editor, this checks every 5 seconds whether logging is on. When it is, it logs the
	/// freed memory and the instance counts of GameEntity and of every class that implements
	/// IGameEntityModule. Outside the editor, it yields once and ends.
	/// </summary>
	private IEnumerator Garbage()
	{
		if ( Application.isEditor )
		{
			Type[] toObserve = new[] { typeof (GameEntity) }.Concat(
				AppDomain.CurrentDomain.GetAssemblies().SelectMany( each => each.GetTypes() ).Where(
					each => each.IsClass && typeof (IGameEntityModule).IsAssignableFrom( each ) ) ).ToArray();

			while ( true )
			{
				if ( LogGarbage || LogGarbageOnce )
				{
					long ks = CollectAllGarbageReturnsCollectedKb();
					var sb = new StringBuilder( "[GC]Collected " + ks + " kBytes of Garbage" );
					sb.AppendLine();
					foreach ( Type each in toObserve )
					{
						sb.AppendLine( LogInstances( each ) );
					}
					Logger.Log( sb.ToString() );

					LogGarbageOnce = false;
					yield return new WaitForSeconds( 5 );
				}
				else
				{
					//sleep as long as logging is not enabled. 
					yield return new WaitForSeconds( 5 );
				}
			}
		}
		else
		{
			yield return null;
		}
	}

	/// <summary>
	/// Unity log hook. Errors and exceptions are sent to the ErrorLogger: the short text is
	/// everything before "[0x00000]", and the long text is the full log plus the stack trace, or
	/// the current stack if none was given. Outside the editor, each such log also terminates the
	/// game.
	/// </summary>
	private void HandleLog( string log, string stackTrace, LogType type )
	{
		if ( ( type == LogType.Error || type == LogType.Exception ) )
		{
			try
			{
				_serviceLocator.GetService<ErrorLogger>().LogError( type, log.Split( new[] {"[0x00000]"}, StringSplitOptions.None)[0],
				                                                    log + " " + ( string.IsNullOrEmpty( stackTrace ) ? new StackTrace().ToString() : stackTrace ) + "\n\n" );
				if ( !Application.isEditor )
				{
					_eventBus.Publish( new TerminateGameMessage( this, TerminateError.UncaughtException, new WebError {message = log} ) );
				}
			}
			catch ( Exception e )
			{
				// The failure is logged as a warning because this hook ignores warnings, so it
				// won't call itself again.
				UnityEngine.Debug.LogWarning( e.InnerException + " | " + e.StackTrace );
			}
		}
	}

	/// <summary>
	/// Fills the on-screen console queue, but only when the config enabled it.
	/// </summary>
	private void Logger_LoggingMessage( object sender, LogEventArgs e )
	{
		if ( !_debugConsole )
		{
			return;
		}
		_messages.Enqueue(e.message);
	}

	private void Login()
	{
		_serviceLocator.GetService<IUserManager>().Login( fakeDeviceId, FakeDeviceLanguage.ToString() );
	}

	/// <summary>
	/// Reads a public static field named InstanceCount through reflection; types without the field
	/// report that the count can't be determined.
	/// </summary>
	private string LogInstances( Type type )
	{
		try
		{
			return string.Format( "Instances of {0}: {1}", type.Name, type.InvokeMember( "InstanceCount", BindingFlags.GetField | BindingFlags.Public | BindingFlags.Static, null, null, null) );
		}
		catch ( MissingFieldException )
		{
			return string.Format( "Instances of {0} cannot be determined", type.Name );
		}
	}

	private void OnAllInitialized( AllInitializedMessage msg )
	{
		_allInitialized = true;
	}
	
	/// <summary>
	/// Focus loss and pause can both fire for one transition; the _paused check in PauseGame drops
	/// the repeat.
	/// </summary>
	private void OnApplicationFocus(bool focused)
	{
		PauseGame( !focused );
	}
	
	private void OnApplicationPause( bool pause )
	{
		PauseGame( pause );
	}
	
	/// <summary>
	/// Debug builds continue with an invalid version and only log a warning. Release builds stop
	/// here and show the invalid-version popup, whose button has no callback, so the startup chain
	/// doesn't go on.
	/// </summary>
	private void OnGameVersionValidated( GameVersionValidatedMessage msg )
	{
		if ( msg.VersionValid || UnityEngine.Debug.isDebugBuild )
		{
			if ( !msg.VersionValid )
			{
				UnityEngine.Debug.LogWarning( "Wrong Game Version: " + GameVersion );
			}
			_serviceLocator.GetService<UserService>().GetAppSettings();
		}
		else
		{
			_eventBus.Publish( new ShowPopupMessage( this, new NotificationConfig( typeof (InvalidGameVersionNotification), new[] {new NotificationButton( _loca.GetString( "popup_invalid_game_version_btn_label" ), null, string.Empty )}, new ErrorNotificationData
			                                                                                                                                                                                                                          {
				                                                                                                                                                                                                                          Content = _loca.GetString( "popup_invalid_game_version_content" ),
				                                                                                                                                                                                                                          Title = _loca.GetString( "general_error" )
			                                                                                                                                                                                                                          } ) ) );
		}
	}
	
	/// <summary>
	/// The console area spans the screen width less 10 px on each side, starts 300 px above the
	/// bottom and is 250 px tall; all queued messages are redrawn every GUI pass.
	/// </summary>
	private void OnGUI()
	{
		if ( UnityEngine.Debug.isDebugBuild )
		{
			_memoryData.Print();			
		}

		if ( _debugConsole )
		{
			GUILayout.BeginArea( new Rect( 10, Screen.height - 300, Screen.width - 20, 250 ) );
			_scrollPosition = GUILayout.BeginScrollView( _scrollPosition );
			GUILayout.BeginVertical();
			foreach ( string message in _messages )
			{
				GUILayout.Label( message );
			}
			GUILayout.EndVertical();
			GUILayout.EndScrollView();
			GUILayout.EndArea();
		}

		if ( DebugAccess )
		{
			GUILayout.BeginArea( new Rect( Screen.width - 105, Screen.height - 55, 100, 50 ) );
			if ( GUILayout.Button( "DebugPanel", GUILayout.Width( 100 ), GUILayout.Height( 50 ) ) )
			{
				DebugPanel.Instance.ToggleActive();
			}
			GUILayout.EndArea();
		}
	}
	
	/// <summary>
	/// Runs on UserMessage after Login: managers are created, then all registered initializables
	/// are initialized, and only then are pause events handled.
	/// </summary>
	private void OnLoggedIn( UserMessage message )
	{
		Create();

		_serviceLocator.GetService<IInitializer>().InitializeAll();

		_allInitialized = true;

		MobileAppTrackingManager.Track( false );
	}
	
	/// <summary>
	/// Close callback of the error popups shown by Update. It clears the loading flags so Update
	/// stops polling the preload, resets the error count and reloads localization.
	/// </summary>
	private void OnTerminate( INotification notification )
	{
		resourceLoadingStartet = false;
		preloadDone = false;

		System.GC.Collect();
		
		_serviceLocator.GetService<ErrorLogger>().ResetErrorCount();

		_serviceLocator.GetService<ILocalization>().LoadLoca(FakeDeviceLanguage.ToString());

		_attemptingRestart = false;
	}
	
	/// <summary>
	/// While a restart attempt is flagged, new terminate messages are ignored. Otherwise the latest
	/// message replaces any earlier one and restarts the 0.5 s delay, so a burst of errors leads to
	/// one popup.
	/// </summary>
	private void OnTerminateGame( TerminateGameMessage message )
	{
		if ( !_attemptingRestart )
		{
			error = message;
			showConnectionErrorTimer = 0.5f;
		}
	}
	
	public GameObject InstantiateGameObject(GameObject prefab)
	{
		return Instantiate( prefab ) as GameObject;
	}

	/// <summary>
	/// Public restart path. It deinitializes the app and shows the loading screen, then does the
	/// same reset as OnTerminate.
	/// </summary>
	public void RestartGame()
	{
		resourceLoadingStartet = false;
		preloadDone = false;

		_eventBus.Publish( new DeInitializeApplicationMessage( this ) );

		_eventBus.Publish( new ShowLoadingScreenMessage( string.Empty, this ) );
		
		System.GC.Collect();
		
		_serviceLocator.GetService<ErrorLogger>().ResetErrorCount();

		_serviceLocator.GetService<ILocalization>().LoadLoca(FakeDeviceLanguage.ToString());

		_attemptingRestart = false;
	}
	
	/// <summary>
	/// Every call is logged, but repeat states, and any call before initialization, stop here.
	/// </summary>
	private void PauseGame( bool pause )
	{
		Logger.Log( "[Game:b]APP PAUSE STATE = " + pause );

		if ( _paused == pause || !_allInitialized )
		{
			return;
		}
		
		_paused = pause;
		
		if ( !pause )
		{
			Time.timeScale = 1.0f;
			
			if ( _eventBus != null )
			{
				// Shows the welcome-back popup at most once per 30 seconds. The -30 starting value
				// lets the first resume pass: at Time.time 0.1, the gap is 30.1.
				if ( Time.time - lastPauseNotificationTime > 30f )
				{
					lastPauseNotificationTime = Time.time;

					// The popup greets the user by name only once the username is validated;
					// otherwise the generic text is used.
					if(_serviceLocator.GetService<ISettingsManager>().Settings.UsernameValidated)
						_eventBus.Publish<ShowPopupMessage>( new ShowTextMessage( this, Loca.Get( "popup_welcome_back_content_specific", "userName", _serviceLocator.GetService<IUserManager>().User.Username ), Loca.Get( "popup_welcome_back_title" ), "success" ) );
					else
						_eventBus.Publish<ShowPopupMessage>( new ShowTextMessage( this, Loca.Get( "popup_welcome_back_content_generic" ), Loca.Get( "popup_welcome_back_title" ), "success" ) );

				}
				_eventBus.Publish( new GameResumedMessage( this ) );
			}
		}
		else
		{
			Time.timeScale = 0.0f;
			
			if ( _eventBus != null )
			{
				_eventBus.Publish( new GamePausedMessage( this ) );
			}
		}
		
		// On resume, push notifications that are pending or already shown are cancelled and
		// cleared. On pause, reminders are scheduled. Failures in both cases are swallowed so
		// pausing never throws.
		if ( pause == false )
		{
			MobileAppTrackingManager.ResumeFromBackground();
			try
			{
				if ( OnResumeGame != null )
				{
					OnResumeGame( this, EventArgs.Empty );
				}
				_serviceLocator.GetService<IMessageBus>().Publish( new PushNotificationMessage( this, PushNotificationMessage.ActionType.Cancel, PushNotificationMessage.PushNotificationType.All, 0 ) );
				_serviceLocator.GetService<IMessageBus>().Publish( new PushNotificationMessage( this, PushNotificationMessage.ActionType.Clear, PushNotificationMessage.PushNotificationType.All, 0 ) );
			}
			catch ( Exception )
			{
			}
		}
		else
		{
			try
			{
				AddPushNotifications();
			}
			catch ( Exception )
			{
			}
		}
	}

	/// <summary>
	/// Schedules login reminders by delay in seconds, for example 86400 s for one day and 5184000 s
	/// for sixty days. Nothing is scheduled before localization is loaded.
	/// </summary>
	private void AddPushNotifications()
	{
		if ( !Localization.LocaIsLoaded )
		{
			return;
		}
		_serviceLocator.GetService<IMessageBus>().Publish( new PushNotificationMessage( this, PushNotificationMessage.ActionType.Add, PushNotificationMessage.PushNotificationType.LoginReminder1, 86400f ) );
		_serviceLocator.GetService<IMessageBus>().Publish( new PushNotificationMessage( this, PushNotificationMessage.ActionType.Add, PushNotificationMessage.PushNotificationType.LoginReminder2, 172800f ) );
		_serviceLocator.GetService<IMessageBus>().Publish( new PushNotificationMessage( this, PushNotificationMessage.ActionType.Add, PushNotificationMessage.PushNotificationType.LoginReminder3, 259200f ) );
		_serviceLocator.GetService<IMessageBus>().Publish( new PushNotificationMessage( this, PushNotificationMessage.ActionType.Add, PushNotificationMessage.PushNotificationType.LoginReminder5, 432000f ) );
		_serviceLocator.GetService<IMessageBus>().Publish( new PushNotificationMessage( this, PushNotificationMessage.ActionType.Add, PushNotificationMessage.PushNotificationType.LoginReminder7, 604800f ) );
		_serviceLocator.GetService<IMessageBus>().Publish( new PushNotificationMessage( this, PushNotificationMessage.ActionType.Add, PushNotificationMessage.PushNotificationType.LoginReminder10, 864000f ) );
		_serviceLocator.GetService<IMessageBus>().Publish( new PushNotificationMessage( this, PushNotificationMessage.ActionType.Add, PushNotificationMessage.PushNotificationType.LoginReminder14, 1209600f ) );
		_serviceLocator.GetService<IMessageBus>().Publish( new PushNotificationMessage( this, PushNotificationMessage.ActionType.Add, PushNotificationMessage.PushNotificationType.LoginReminder60, 5184000f ) );
	}

	private void RegisterForErrors()
	{
		Application.RegisterLogCallback( HandleLog );
	}

	/// <summary>
	/// Seconds until the pending error popup is shown; -1, or any value at or below 0, means no
	/// popup is pending.
	/// </summary>
	private float showConnectionErrorTimer = -1;

	/// <summary>
	/// Time of the last welcome-back popup, compared in PauseGame.
	/// </summary>
	private float lastPauseNotificationTime = -30;

	/// <summary>
	/// Maps the loader keys "resources", "allresources" and "cdn" to loaders, and resource type
	/// names to handlers. Several sprite handlers share one SpriteArrayRepository. The manifest
	/// loader is cast to a type handler, so it must implement IResourceTypeHandler.
	/// </summary>
	private void RegisterResourceLoaders( IServiceLocator locator )
	{
		IResourceManager resourceManager = locator.GetService<IResourceManager>();
		_wwwLoader = GetComponent<WWWResourceLoader>();
		_wwwLoader.Configure( _config );
		resourceManager.AddResourceLoader( "resources", GetComponent<ResourcesResourceLoader>() );
		resourceManager.AddResourceLoader( "allresources", GetComponent<AllResourcesResourceLoader>() );
		resourceManager.AddResourceLoader( "cdn", _wwwLoader );

		resourceManager.AddResourceTypeHandler( "sound", new SoundResourceTypeHandler( ServiceLocator.Instance.GetService<SoundRepository>() ) );
		resourceManager.AddResourceTypeHandler( "texture", new TextureTypeHandler( ServiceLocator.Instance.GetService<TextureRepository>() ) );
		resourceManager.AddResourceTypeHandler( "sprite", new SpriteTypeHandler( ServiceLocator.Instance.GetService<SpriteArrayRepository>() ) );
		resourceManager.AddResourceTypeHandler( "sprites", new SpritesTypeHandler( ServiceLocator.Instance.GetService<SpriteArrayRepository>() ) );
		resourceManager.AddResourceTypeHandler( "spritesheet", new SpritesheetTypeHandler( ServiceLocator.Instance.GetService<SpriteArrayRepository>() ) );
		resourceManager.AddResourceTypeHandler( "manifest", (IResourceTypeHandler)_manifestLoader );
		resourceManager.AddResourceTypeHandler( "prefab", new PrefabTypeHandler( ServiceLocator.Instance.GetService<PrefabRepository>() ) );
		resourceManager.AddResourceTypeHandler( "multispriteSpritesheet", new MultispriteSpritesheetTypeHandler( ServiceLocator.Instance.GetService<SpriteArrayRepository>() ) );
		resourceManager.AddResourceTypeHandler( "placeholderSpritesheet", new PlaceholderSpritesheetTypeHandler( ServiceLocator.Instance.GetService<SpriteArrayRepository>() ) );
		resourceManager.AddResourceTypeHandler( "textureAtlas", locator.GetService<AnimationRepository>() );
	}
		
	/// <summary>
	/// Called for every object the locator activates. Configurables are kept for Reconfigure,
	/// updatables get the shared updater, and initializables are queued with the initializer so
	/// InitializeAll reaches them.
	/// </summary>
	private void ServiceLocator_Activated( object obj )
	{
		// The list is created on the first activation, since this runs from inside BaseInit.
		if ( cofigurableItems == null )
		{
			cofigurableItems = new List<IConfigurable>();
		}
		var conf = obj as IConfigurable;
		var updA = obj as IUpdatable;
		var init = obj as IInitializable;
		if ( conf != null )
		{
			cofigurableItems.Add( conf );
		}
		if ( updA != null )
		{
			updA.SetUpdater( _serviceLocator.GetService<IUpdater>() );
		}
		if ( init != null )
		{
			_serviceLocator.GetService<IInitializer>().RegisterInitializable( init, 0 );
		}
	}
	
	/// <summary>
	/// Pushes the config rebuilt by InitStartup to every configurable collected since BaseInit.
	/// </summary>
	private void Reconfigure()
	{
		if ( cofigurableItems == null )
		{
			return;
		}
		for ( int i = 0; i < cofigurableItems.Count; i++ )
		{
			cofigurableItems[i].Configure( _config );
		}
	}
	
	private List<IConfigurable> cofigurableItems;

	public Transform AdminLoginPanel;

	/// <summary>
	/// On mobile and in the editor, startup begins right away. On other platforms the admin login
	/// panel is shown, and startup waits until InitStartup is called.
	/// </summary>
	private void Start()
	{
		if(Application.isMobilePlatform || Application.isEditor)
		{
			AdminLoginPanel.gameObject.SetActive(false);

			InitStartup();
		}
		else
		{
			AdminLoginPanel.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Second stage of startup. It rebuilds the config, from FakeUrl if one is set, and applies it
	/// to all configurables. Bus subscriptions are made before the first request so no reply is
	/// missed. GetLastRecacheDate then starts the callback chain.
	/// </summary>
	public void InitStartup()
	{
		Application.targetFrameRate = 30;
		_config = CreateServiceConfig();
		if(!string.IsNullOrEmpty(FakeUrl))
			_config.LoadConfig(LoadFakeConfig());
		else
		{
			_config.LoadConfig(LoadConfigText().text);
		}

		CdnUrl = _config.GetValue( "cdn/baseurl" );
		_debugConsole = _config.GetValue( "debug/console" ) == "true";
		CrossPromotionModule.ServerUrl = _config.GetValue( "crosspromo/baseurl" );

		Reconfigure();
		_eventBus = _serviceLocator.GetService<IMessageBus>();

		_eventBus.Subscribe<UserMessage>(OnLoggedIn);
		_eventBus.Subscribe<TerminateGameMessage>(OnTerminateGame);
		_eventBus.Subscribe<AllInitializedMessage>( OnAllInitialized );
		_eventBus.Subscribe<GameVersionValidatedMessage>(OnGameVersionValidated);

		_serviceLocator.GetService<UtilService>().GetLastRecacheDate();
	}

	/// <summary>
	/// Yes-callback of the quit prompt: reminders are scheduled, with errors ignored, before the
	/// application quits.
	/// </summary>
	private void OnQuit( INotification notification )
	{
		try
		{
			AddPushNotifications();
		}
		catch ( Exception ){}

		Application.Quit();
	}
	
	/// <summary>
	/// Per-frame work: editor and Escape key shortcuts, polling the preload until login, ticking
	/// the shared updater, and counting down to the error popup.
	/// </summary>
	private void Update()
	{
		if ( Application.isEditor )
		{
			if ( Input.GetKeyUp( KeyCode.S ) )
			{
				ServiceLocator.Instance.GetService<VotingManager>().OpenTeaserPopup();
			}
		}

		if ( Input.GetKeyUp( KeyCode.Escape ) )
		{
			ServiceLocator.Instance.GetService<IMessageBus>().Publish( new ShowPopupMessage( this, new NotificationConfig( typeof (StandardNotification), new[]
			{
				new NotificationButton( Loca.Get( "alert_button_yes" ), OnQuit, string.Empty ), new NotificationButton( Loca.Get( "alert_button_no" ), null, string.Empty )
			}, new StandardNotificationData
			   {
				   Title = Loca.Get( "title_quit_confirm" ),
				   Content = Loca.Get( "text_quit_confirm" ),
				   Icon = "success"
			   } ) ) );
		}

		// Polls until the resource manager reports the preload finished, then logs in once;
		// preloadDone stays true until a restart clears it.
		if (resourceLoadingStartet && !preloadDone)
		{
			preloadDone = resourceManager.IsPreloadDone;
			if (preloadDone)
			{
				Login();
			}
		}

		float deltaT = Time.deltaTime;

		if ( _updater != null )
		{
			_updater.Update( deltaT );
		}

		// The error popup is delayed by 0.5 s from OnTerminateGame; when the timer crosses zero,
		// the message is built and the app is deinitialized.
		if ( showConnectionErrorTimer > 0 )
		{
			showConnectionErrorTimer -= Time.deltaTime;

			if ( showConnectionErrorTimer <= 0 )
			{
				Logger.Log( "Deinitialize" );
				string messageContent;
				string messageTitle;
				// Timeouts get the localized timeout text, or the English fallback when the key is
				// missing. Faults show the raw error in debug builds. Every other type uses the
				// restart-failed text only when both checked keys exist.
				switch ( error.ErrorType )
				{
					case TerminateError.CriticalCommunicationTimeout:
						messageContent = _loca.HasKey( "error_communication_timeout" ) ? _loca.GetString( "error_communication_timeout" ) : "Connection timeout.\nPlease check your internet connection.";
						messageTitle = _loca.HasKey( "communication_error" ) ? _loca.GetString( "communication_error" ) : "Connection Error";
						break;
					case TerminateError.CriticalCommunicationFault:
						if ( UnityEngine.Debug.isDebugBuild) 
						{
							messageContent = error.Error.message;
						}
						else
						{
							messageContent = _loca.HasKey( "error_communication_timeout" ) ? _loca.GetString( "error_communication_timeout" ) : "Connection timeout.\nPlease check your internet connection.";
						}
						messageTitle = _loca.HasKey( "communication_error" ) ? _loca.GetString( "communication_error" ) : "Connection Error";
						break;
					default:
						messageContent = _loca.HasKey( "error_communication_timeout" ) && _loca.HasKey( "error_main_global_error_text" ) ? _loca.GetString( "popup_error_attempting_restart_failed" ) + "\n\n" + _loca.GetString( "error_main_global_error_text" ) : "Restart failed.\n\nPlease try again.";
						messageTitle = _loca.HasKey( "general_error" ) ? _loca.GetString( "general_error" ) : "Error";
						break;
				}
				// Error codes override the text. -1 and -2 use their own localized messages, and
				// codes above 28000 show the server's message with no title. Debug builds append
				// the raw message for codes below 28000; a code of exactly 28000 takes neither
				// path.
				if ( error.Error != null )
				{
					if ( error.Error.code == -1 )
					{
						messageContent = _loca.GetString( "error_duplicate_login" );
					}
					else if ( error.Error.code == -2 )
					{
						messageContent = _loca.GetString( "error_no_longer_logged_in" );
					}

					if(error.Error.code > 28000)
					{
						messageContent = error.Error.message;
						messageTitle = string.Empty;
					}

					if ( ( error.Error.message != null ) && UnityEngine.Debug.isDebugBuild && (error.Error.code < 28000) )
					{
						messageContent += "\n\n" + error.Error.message;
					}
				}

				_attemptingRestart = false;

				_eventBus.Publish( new DeInitializeApplicationMessage( this ) );

				_eventBus.Publish( new ShowLoadingScreenMessage( string.Empty, this ) );

				// Codes above 28000 use the maintenance popup, and others use the error popup.
				// Both close into OnTerminate and are shown even in a foreign park.
				if(error.Error.code > 28000)
				{
					_eventBus.Publish( new ShowPopupMessage( this, new NotificationConfig( typeof (MaintenanceNotification), new NotificationButton[0], new ErrorNotificationData
					                                                                                                                                    {
						                                                                                                                                    Content = messageContent,
						                                                                                                                                    Title = messageTitle,
						                                                                                                                                    OnClose = OnTerminate,
						                                                                                                                                    ShowInForeignPark = true
					                                                                                                                                    } ) ) );
				}
				else
				{
					_eventBus.Publish( new ShowPopupMessage( this, new NotificationConfig( typeof (ErrorNotification), new NotificationButton[0], new ErrorNotificationData
					                                                                                                                               {
						                                                                                                                               Content = messageContent,
						                                                                                                                               Title = messageTitle,
						                                                                                                                               OnClose = OnTerminate,
						                                                                                                                               ShowInForeignPark = true
					                                                                                                                               } ) ) );
				}
			}
		}
	}
	#endregion
}
