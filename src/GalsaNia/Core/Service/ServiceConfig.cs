using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Resources;
using GalsaNia.Core.WebServices;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Influence;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Modules.Tasks;
using GalsaNia.Quatatia.Services;

namespace GalsaNia.Core.Service
{
	/// <summary>
	/// The program's settings (the config XML of src/Resources) and the place where every service
	/// and manager is bound to the interface its callers ask the locator for.
	/// </summary>
	public class ServiceConfig : IConfig
	{
		#region Private Members

		private IGraphSerializer _root;

		#endregion


		#region Public Members

		public void LoadConfig( string xml )
		{
			_root = new XmlGraphSerializerFactory().CreateSerializer( "config", xml );
		}

		public void LoadConfig( IGraphSerializer config )
		{
			_root = config;
		}

		public string GetValue( string path )
		{
			IGraphSerializer node = _root == null ? null : _root.GetChildNode( path );
			return node == null ? null : node.Text;
		}

		/// <summary>
		/// Binds the interfaces to the classes that implement them, and configures every
		/// configurable the locator creates from now on with this config.
		/// </summary>
		public virtual void ConfigureServiceLocator( ServiceManager locator )
		{
			locator.Activated += OnActivated;

			#region Core

			locator.Bind<IMessageBus, MessageBus>();
			locator.Bind<IUpdater, Updater>();
			locator.Bind<IInitializer, Initializer>();

			#endregion


			#region Web services and resources

			locator.Bind<IRemoteServices, RemoteServices>();
			locator.Bind<IResourceManager, ResourceManager>();
			locator.Bind<IManifestLoader, ManifestLoader>();

			#endregion


			#region Park

			locator.Bind<IGameEntityFactory, GameEntityFactory>();
			locator.Bind<IJobProviderRegistry, JobProviderRegistry>();
			locator.Bind<IInfluenceMap, InfluenceMap>();
			locator.Bind<GalsaNia.Core.Game.Input.IInputManager, GalsaNia.Core.Game.Input.InputManager>();
			locator.Bind<GalsaNia.Quatatia.Park.IInstanceManager, GalsaNia.Quatatia.Park.InstanceManager>();
			locator.Bind<GalsaNia.Quatatia.Park.IFactoryManager, GalsaNia.Quatatia.Park.FactoryManager>();
			locator.Bind<GalsaNia.Quatatia.Park.IInitializableFactoryManager, GalsaNia.Quatatia.Park.FactoryManager>();

			#endregion


			#region Start: sound, json, localisation, constants, user

			locator.Bind<GalsaNia.Quatatia.Modules.Sound.ISoundManager, GalsaNia.Quatatia.Modules.Sound.SoundManager>();
			// One UserManager serves both user interfaces (the locator keeps one instance per class).
			locator.Bind<IJsonConverter, JsonDotNetConverter>();
			locator.Bind<GalsaNia.Quatatia.Services.ILocalization, GalsaNia.Quatatia.Services.Localization>();
			locator.Bind<GalsaNia.Quatatia.Services.IGameConstants, GalsaNia.Quatatia.Services.GameConstants>();
			locator.Bind<GalsaNia.Quatatia.User.IUserManager, GalsaNia.Quatatia.User.UserManager>();
			locator.Bind<GalsaNia.Quatatia.User.IUserLevelProvider, GalsaNia.Quatatia.User.UserManager>();
			// Services that Bootstrap.Create() asks for and no area has bound yet.
			locator.Bind<GalsaNia.Quatatia.Modules.Notifications.IBackendNotificationManager, GalsaNia.Quatatia.Modules.Notifications.BackendNotificationManager>();

			#endregion


			#region Levels, rewards and settings

			locator.Bind<GalsaNia.Quatatia.Modules.Settings.ISettingsManager, GalsaNia.Quatatia.Modules.Settings.SettingsManager>();
			locator.Bind<GalsaNia.Quatatia.Modules.Rewards.IRewardManager, GalsaNia.Quatatia.Modules.Rewards.RewardManager>();
			locator.Bind<GalsaNia.Quatatia.Modules.Breeding.IBreedingManager, GalsaNia.Quatatia.Modules.Breeding.BreedingManager>();
			locator.Bind<GalsaNia.Quatatia.Modules.CardParts.ICardPartManager, GalsaNia.Quatatia.Modules.CardParts.CardPartManager>();
			locator.Bind<GalsaNia.Quatatia.Modules.Employees.IEmployeeManager, GalsaNia.Quatatia.Modules.Employees.EmployeeManager>();

			#endregion


			#region Screens

			// The popup manager and the window manager are scene objects made when the game starts,
			// so popups (e.g. of the version check) and windows open from the first message on.
			IMessageBus bus = locator.GetService<IMessageBus>();
			locator.RegisterInstance<PopupManager>( "PopupManager", PopupManager.Create( bus ) );
			locator.RegisterInstance<Navigator>( "Navigator", Navigator.Create( bus ) );

			#endregion


			#region Tasks, statistics, achievements, tutorial, booster

			locator.Bind<ITaskFactory, TaskFactory>();

			locator.Bind<GalsaNia.Quatatia.Modules.Statistics.IStatistics, GalsaNia.Quatatia.Modules.Statistics.Statistics>();
			locator.Bind<GalsaNia.Quatatia.Modules.Statistics.IStatActionProvider, GalsaNia.Quatatia.Modules.Statistics.StatActionProvider>();
			locator.Bind<IMiniTaskManager, MiniTaskManager>();
			locator.Bind<GalsaNia.Quatatia.Modules.StoryTasks.IStoryTaskManager, GalsaNia.Quatatia.Modules.StoryTasks.StoryTaskManager>();
			locator.Bind<GalsaNia.Quatatia.Modules.Achievements.IAchievementManager, GalsaNia.Quatatia.Modules.Achievements.AchievementManager>();
			locator.Bind<GalsaNia.Quatatia.Modules.Tutorial.ITutorialManager, GalsaNia.Quatatia.Modules.Tutorial.TutorialManager>();
			locator.Bind<GalsaNia.Quatatia.Modules.Booster.IBoosterManager, GalsaNia.Quatatia.Modules.Booster.BoosterManager>();

			#endregion


			#region Social (friends, ignore list, trade)

			locator.Bind<GalsaNia.Quatatia.Modules.Friends.IFriendsManager, GalsaNia.Quatatia.Modules.Friends.FriendsManager>();
			locator.Bind<GalsaNia.Quatatia.Modules.Trade.ITradeManager<GalsaNia.Quatatia.Modules.Cards.ICard>, GalsaNia.Quatatia.Modules.Trade.CardPartTradeManager>();

			#endregion


			#region Cards and payment

			// One PaymentManager serves both interfaces (the locator keeps one instance per class).
			locator.Bind<GalsaNia.Quatatia.Modules.Cards.ICardManager, GalsaNia.Quatatia.Modules.Cards.CardManager>();
			locator.Bind<GalsaNia.Quatatia.Payment.IPaymentManager, GalsaNia.Quatatia.Payment.PaymentManager>();
			locator.Bind<GalsaNia.Quatatia.Payment.IBalanceProvider, GalsaNia.Quatatia.Payment.PaymentManager>();

			#endregion
		}

		/// <summary>
		/// Registers the loaders of the data files the manifest names (graph loaders such as the
		/// game object and component definitions) with the manifest loader.
		/// </summary>
		public virtual void RegisterManifestLoaders( IServiceLocator locator )
		{
			IManifestLoader manifestLoader = locator.GetService<IManifestLoader>();
			manifestLoader.AddGraphLoader( locator.GetService<SpriteArrayRepository>() );
			// Park: the game object definitions ("gameobject" nodes) and component definitions
			// ("gamecomponent" nodes) of the park's objects.
			manifestLoader.AddGraphLoader( locator.GetService<GalsaNia.Quatatia.Park.GameObjectDefinitionsLoader>() );
			manifestLoader.AddGraphLoader( locator.GetService<GalsaNia.Quatatia.Park.GameComponentLoader>() );
		}

		#endregion


		#region Private

		private void OnActivated( object service )
		{
			var configurable = service as IConfigurable;
			if ( configurable != null )
			{
				configurable.Configure( this );
			}
		}

		#endregion
	}
}
