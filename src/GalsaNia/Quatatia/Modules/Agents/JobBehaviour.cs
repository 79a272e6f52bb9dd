/*
 * Base for agent behaviours that pick a job on the cell the agent stands on. FillQueue rolls for a
 * job only when the agent has entered a new cell or _stayOnCell is set. It walks the subclass's
 * possibilities in order and rolls each against its probability. For the first one with a provider
 * on the cell, it replaces the whole queue with a single two-second animation whose end performs
 * the job. Jobs placed in _unqueuedJobs are appended afterwards on every call.
 */
using System;
using System.Collections.Generic;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Jobs;
using UnityEngine;
using System.Linq;

namespace GalsaNia.Quatatia.Modules.Agents
{
	public abstract class JobBehaviour : IAgentBehaviour
	{
		protected class JobPossiblity
		{
			public JobType jobType;
			public string animationName;
			/// <summary>
			/// Chance from 0 to 1; a value of 0 or less is skipped, and 1 always passes because
			/// NextDouble stays below 1.
			/// </summary>
			public float probability;
		}
		
		private Cell _lastCell;
		
		protected Queue<IBehaviourJob> _unqueuedJobs = new Queue<IBehaviourJob>();
		
		protected IJobProviderRegistry _jobProviderRegistry;

		protected bool _stayOnCell;

		public JobBehaviour(IJobProviderRegistry jobProviderRegistry)
		{
			_jobProviderRegistry = jobProviderRegistry;
		}
		
		protected abstract void OnNewCell(GameEntity Owner, Cell currentCell);

		protected abstract IEnumerable<JobPossiblity> GetPossibilities();

		protected abstract void OnJobDone(JobType jobType);
		
		private static System.Random _random = new System.Random();
		
		public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime)
		{
			Cell currentCell = Owner.Spatial.Cell;
			
			if (_stayOnCell || currentCell != _lastCell)
			{
				OnNewCell(Owner, currentCell);

				IEnumerable<JobPossiblity> possibilities = GetPossibilities();
				
				foreach (JobPossiblity possibility in possibilities)
				{
					if (possibility.probability <= 0f)
					{
						continue;
					}

					// With probability 0.3, a draw of 0.5 skips to the next possibility.
					if ((float) _random.NextDouble() > possibility.probability)
					{
						continue;
					}

					IJobProvider bestJobProvider = GetBestJobProvider(currentCell, possibility.jobType);

					if (bestJobProvider != null)
					{
						Cell jobDirection = bestJobProvider.GetJobDirection(currentCell);
						// Clears the queue so the job animation runs next.
						AnimationJobs.Clear();
						AnimationJobs.Enqueue(
							new CallbackTimedAnimationJob(possibility.animationName, 2f,
								bestJobProvider.GetJobDirection(currentCell),
								() =>
								{
									// The provider is asked again when the animation ends, and the
									// job is done only if the provider still offers it.
									if (bestJobProvider.HasJob(possibility.jobType))
									{
										bestJobProvider.DoJob(possibility.jobType);
										OnJobDone(possibility.jobType);
									}
								}));

						break;
					}
				}

				_lastCell = currentCell;
			}

			if (_unqueuedJobs.Count > 0)
			{
				foreach (IBehaviourJob job in _unqueuedJobs)
				{
					AnimationJobs.Enqueue(job);
				}

				_unqueuedJobs.Clear();
			}
		}

		private IJobProvider GetBestJobProvider(Cell currentCell, JobType jobType)
		{
			IJobProvider  bestProvider= _jobProviderRegistry.GetJobProvidersAt(currentCell).Where(provider =>
				HasJob(provider, jobType)).FirstOrDefault();
			return bestProvider;
		}

		private bool HasJob(IJobProvider jobProvider, JobType jobType)
		{
			return jobProvider.HasJob(jobType);
		}

	}
}
