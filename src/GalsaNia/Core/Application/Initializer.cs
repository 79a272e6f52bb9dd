using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Application
{
	/// <summary>
	/// InitializeAll starts on the next update, so the caller's own work (e.g. seeding the start
	/// data) finishes first; it then calls InitPhase(phase) on every registered initializable for
	/// each phase of InitPriority in order (within a phase by order, then registration). On each update it
	/// retries the services still waiting for dependencies, and publishes AllInitializedMessage
	/// once all registered initializables report IsInitialized. An initializable registered after
	/// InitializeAll (a service first asked for later) runs all its phases at once;
	/// DeInitializeApplicationMessage ends that until the next InitializeAll.
	/// </summary>
	public class Initializer : IInitializer, IUpdatable
	{
		#region Private Members

		private readonly IMessageBus		_bus;
		private readonly List<Entry>		_entries = new List<Entry>();
		private          bool				_waitingForAll;
		private          bool				_started;
		private          bool				_startPending;

		#endregion


		#region Constructor

		public Initializer( IMessageBus bus )
		{
			_bus = bus;
			_bus.Subscribe<DeInitializeApplicationMessage>( OnDeInitializeApplication );
		}

		#endregion


		#region IInitializer Members

		public void RegisterInitializable( IInitializable initializable, int order )
		{
			if ( initializable == null || _entries.Any( each => ReferenceEquals( each.Initializable, initializable ) ) )
			{
				return;
			}
			_entries.Add( new Entry { Initializable = initializable, Order = order, Index = _entries.Count } );
			if ( _started )
			{
				RunPhases( new[] {initializable} );
			}
		}

		public void InitializeAll()
		{
			_startPending = true;
		}

		#endregion


		#region IUpdatable Members

		public void SetUpdater( IUpdater updater )
		{
			updater.AddUpdatable( this );
		}

		public bool TimedUpdate( float dtime )
		{
			if ( _startPending )
			{
				_startPending = false;
				Start();
			}
			CheckProgress();
			return true;
		}

		#endregion


		#region Private

		private void Start()
		{
			_started = true;
			_waitingForAll = true;
			RunPhases( _entries.OrderBy( each => each.Initializable.Priority )
			                   .ThenBy( each => each.Order )
			                   .ThenBy( each => each.Index )
			                   .Select( each => each.Initializable )
			                   .ToList() );
			CheckProgress();
		}

		private static void RunPhases( IList<IInitializable> initializables )
		{
			foreach ( InitPriority phase in System.Enum.GetValues( typeof (InitPriority) ).Cast<InitPriority>().Distinct().OrderBy( each => each ) )
			{
				foreach ( IInitializable initializable in initializables )
				{
					initializable.InitPhase( phase );
				}
			}
		}

		private void OnDeInitializeApplication( DeInitializeApplicationMessage message )
		{
			_started = false;
			_startPending = false;
			_waitingForAll = false;
		}

		private void CheckProgress()
		{
			if ( !_waitingForAll )
			{
				return;
			}
			foreach ( Entry entry in _entries.ToArray() )
			{
				var service = entry.Initializable as InitializableService;
				if ( service != null && service.IsWaitingForDependencies )
				{
					service.TryInitialize();
				}
			}
			if ( _entries.All( each => each.Initializable.IsInitialized ) )
			{
				_waitingForAll = false;
				_bus.Publish( new AllInitializedMessage( this ) );
			}
		}

		#endregion


		#region Nested

		private class Entry
		{
			public IInitializable	Initializable;
			public int				Order;
			public int				Index;
		}

		#endregion
	}
}
