using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// The loaded parks: the player's own (for the whole session) and at most one visited friend
	/// park, and which of them is shown.
	/// </summary>
	public interface IInstanceManager
	{
		Instance Own { get; }

		Instance Friend { get; }

		Instance Current { get; }

		IEnumerable<Instance> Instances { get; }

		bool IsOwn { get; }

		bool Switching { get; }

		bool IsInitialized { get; }

		void Initialize();

		void DeInitialize();

		Instance GetInstanceByGameEntity(GameEntity owner);
	}
}
