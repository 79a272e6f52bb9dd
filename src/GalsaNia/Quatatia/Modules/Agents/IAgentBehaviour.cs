using System.Collections.Generic;
using GalsaNia.Core.Game.Entities;

namespace GalsaNia.Quatatia.Modules.Agents
{
	/// <summary>
	/// Decides what an agent does next by adding jobs to its queue.
	/// </summary>
	public interface IAgentBehaviour
	{
		void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime);
	}
}
