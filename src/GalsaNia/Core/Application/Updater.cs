using System.Collections.Generic;

namespace GalsaNia.Core.Application
{
	/// <summary>
	/// The shared updater. Updatables run in the order they were added; one added during an
	/// update runs from the next update on, one removed during an update is not called again.
	/// </summary>
	public class Updater : IUpdater
	{
		#region Private Members

		private readonly List<IUpdatable>	_updatables = new List<IUpdatable>();

		#endregion


		#region IUpdater Members

		public void AddUpdatable( IUpdatable updatable )
		{
			if ( updatable != null && !_updatables.Contains( updatable ) )
			{
				_updatables.Add( updatable );
			}
		}

		public void RemoveUpdatable( IUpdatable updatable )
		{
			_updatables.Remove( updatable );
		}

		public void Update( float deltaT )
		{
			foreach ( IUpdatable updatable in _updatables.ToArray() )
			{
				if ( _updatables.Contains( updatable ) && !updatable.TimedUpdate( deltaT ) )
				{
					_updatables.Remove( updatable );
				}
			}
		}

		#endregion
	}
}
