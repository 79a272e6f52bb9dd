/*
 * A JobBehaviour with a single job type whose roll always passes. Each roll first clears
 * _stayOnCell; finishing the job sets it again, so the next FillQueue looks for work on the same
 * cell.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Jobs;

namespace GalsaNia.Quatatia.Modules.Agents
{
	public class ParkWorkerBehaviour : JobBehaviour
	{
		private JobPossiblity[] _jobPossiblities;

		public ParkWorkerBehaviour(IJobProviderRegistry jobProviderRegistry, JobType jobType, string animationName) : base(jobProviderRegistry)
		{
			_jobPossiblities =
			new[] { new JobPossiblity()
				{
					jobType = jobType,
					animationName = animationName,
					probability = 1.0f,
				}
			};
		}

		protected override void OnNewCell(GameEntity Owner, Cell currentCell)
		{
			_stayOnCell = false;
		}

		protected override void OnJobDone(JobType jobType)
		{
			_stayOnCell = true;
		}

		protected override System.Collections.Generic.IEnumerable<JobPossiblity> GetPossibilities()
		{
			return _jobPossiblities;
		}
	}
}
