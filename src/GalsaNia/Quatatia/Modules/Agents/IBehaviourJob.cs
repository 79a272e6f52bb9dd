using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Agents
{
	/// <summary>
	/// One step of an agent (walk to a cell, play an animation): started once, updated every tick
	/// until it is done.
	/// </summary>
	public interface IBehaviourJob
	{
		void Start(GameEntity entity, IAnimator animator);

		bool IsDone(GameEntity entity, IAnimator animator);

		void Update(GameEntity entity, IAnimator animator, float dtime);

		/// <summary>
		/// The cell the agent faces during the job.
		/// </summary>
		Cell GetJobDirection();
	}
}
