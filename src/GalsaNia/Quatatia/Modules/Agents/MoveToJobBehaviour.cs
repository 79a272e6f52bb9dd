/*
 * Sends an agent along the path network to the nearest cell that offers a given job type.
 * FillQueue counts a 10-second cooldown down by dtime. Once it runs out and the queue is empty, it
 * resets the cooldown, searches outward for a cell with a provider of the job, and enqueues one
 * MoveToJob per path cell, aimed at each cell's centre.
 */
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Modules.Paths;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents
{
	public class MoveToJobBehaviour : IAgentBehaviour
	{
		protected IJobProviderRegistry _jobProviderRegistry;

		protected PathNetwork _pathNetwork;

		private JobType _jobType;

		private float _cooldown;

		public MoveToJobBehaviour(IJobProviderRegistry jobProviderRegistry, PathNetwork pathNetwork, JobType jobType)
		{
			_jobProviderRegistry = jobProviderRegistry;
			_pathNetwork = pathNetwork;
			_jobType = jobType;
			// The first search waits a full cooldown after creation.
			_cooldown = 10.0f;
		}

		public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime)
		{
			if (_cooldown <= 0.0f)
			{
				if (AnimationJobs.Count == 0)
				{
					_cooldown = 10.0f;
					Cell currentCell = Owner.Spatial.Cell;
					Cell targetCell = GetBestTargetCell(currentCell);
					if (targetCell != null)
					{
						IEnumerable<Cell> path = _pathNetwork.FindPath(currentCell, targetCell);
						if (path != null)
						{
							foreach (Cell cell in path)
							{
								AnimationJobs.Enqueue(new MoveToJob(new Vector2(cell.X + 0.5f, cell.Y + 0.5f)));
							}
						}
					}
				}
			}
			else
			{
				_cooldown -= dtime;
			}
		}

		protected virtual Cell GetBestTargetCell(Cell startCell)
		{
			// Search squares grow from radius 0 to 9 around the start, so the farthest cell
			// checked is 9 away on each axis; inner cells are tested again at every larger radius.
			for (int radius = 0; radius < 10; radius++)
			{
				for (int x = -radius ; x <= radius ; x++)
				{
					for (int y = -radius ; y <= radius ; y++)
					{
						Cell currentTestedCell = Cell.GetCell(startCell.X + x,startCell.Y + y);
						IJobProvider provider = GetBestJobProvider(currentTestedCell, _jobType);
						if (provider != null)
						{
							return currentTestedCell;
						}
					}
				}
			}
			return null;
		}

		private IJobProvider GetBestJobProvider(Cell currentCell, JobType jobType)
		{
			IJobProvider bestProvider = _jobProviderRegistry.GetJobProvidersAt(currentCell).Where(provider =>
				HasJob(provider, jobType)).FirstOrDefault();
			return bestProvider;
		}

		private bool HasJob(IJobProvider jobProvider, JobType jobType)
		{
			return jobProvider.HasJob(jobType);
		}
	}
}
