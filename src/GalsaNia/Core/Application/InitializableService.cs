using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Application
{
	/// <summary>
	/// Base of the game's services and managers. In its Priority phase it runs InitializeSelf, as
	/// soon as every one of its Dependencies is initialised (the initializer retries each frame
	/// until then). InitializeSelf reports the end of the start by setting IsInitializedSelf,
	/// at once or later from a server callback. On DeInitializeApplicationMessage the
	/// subscriptions given to AddSubscribtionForCleanup since its start end, DeInitializeSelf runs
	/// and the service counts as not initialised again. The service is kept for the next start, so
	/// those given in its constructor stay, as a newly made service would make them again.
	/// </summary>
	public abstract class InitializableService : IInitializable
	{
		#region Private Members

		private readonly List<MessageSubscriptionToken>	_cleanupSubscriptions = new List<MessageSubscriptionToken>();
		private          bool							_waitingForDependencies;
		private          int							_constructorSubscriptions = -1;

		#endregion


		#region Protected Members

		protected IMessageBus _bus;

		/// <summary>
		/// Set by the subclass when its own start has finished.
		/// </summary>
		protected bool IsInitializedSelf { get; set; }

		/// <summary>
		/// Initializables that must report IsInitialized before InitializeSelf runs.
		/// </summary>
		protected virtual IEnumerable<IInitializable> Dependencies
		{
			get { return Enumerable.Empty<IInitializable>(); }
		}

		#endregion


		#region Constructor

		protected InitializableService( IMessageBus bus )
		{
			_bus = bus;
			if ( bus != null )
			{
				bus.Subscribe<DeInitializeApplicationMessage>( OnDeInitializeApplication );
			}
		}

		#endregion


		#region IInitializable Members

		public virtual InitPriority Priority
		{
			get { return InitPriority.Default; }
		}

		public bool IsInitialized
		{
			get { return IsInitializedSelf; }
		}

		public virtual void InitPhase( InitPriority phase )
		{
			if ( phase == Priority )
			{
				_waitingForDependencies = true;
				TryInitialize();
			}
		}

		#endregion


		#region Public Members

		/// <summary>
		/// True while the service's phase has come but a dependency is not initialised yet.
		/// </summary>
		public bool IsWaitingForDependencies
		{
			get { return _waitingForDependencies; }
		}

		/// <summary>
		/// Runs InitializeSelf if the service is waiting and all dependencies are initialised.
		/// Returns false while it still waits.
		/// </summary>
		public bool TryInitialize()
		{
			if ( !_waitingForDependencies )
			{
				return true;
			}
			if ( Dependencies.Any( each => each != null && !each.IsInitialized ) )
			{
				return false;
			}
			_waitingForDependencies = false;
			if ( _constructorSubscriptions < 0 )
			{
				_constructorSubscriptions = _cleanupSubscriptions.Count;
			}
			InitializeSelf();
			return true;
		}

		#endregion


		#region Protected

		protected abstract void InitializeSelf();

		/// <summary>
		/// Tears the service down (DeInitializeSelf); it counts as not initialized afterwards.
		/// </summary>
		public void DeInitialize()
		{
			DeInitializeSelf();
			IsInitializedSelf = false;
		}

		protected virtual void DeInitializeSelf()
		{
		}

		/// <summary>
		/// The subscription ends on DeInitializeApplicationMessage.
		/// </summary>
		protected void AddSubscribtionForCleanup( MessageSubscriptionToken token )
		{
			_cleanupSubscriptions.Add( token );
		}

		#endregion


		#region Private

		private void OnDeInitializeApplication( DeInitializeApplicationMessage message )
		{
			int kept = _constructorSubscriptions < 0 ? _cleanupSubscriptions.Count : _constructorSubscriptions;
			foreach ( MessageSubscriptionToken token in _cleanupSubscriptions.Skip( kept ) )
			{
				token.Dispose();
			}
			_cleanupSubscriptions.RemoveRange( kept, _cleanupSubscriptions.Count - kept );
			_waitingForDependencies = false;

			DeInitializeSelf();

			IsInitializedSelf = false;
		}

		#endregion
	}
}
