/*
 * Wanders an agent across the path network one cell at a time. Whenever the queue is empty, it
 * records a visit to the current cell, picks the next cell and enqueues a MoveToJob to its centre.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Paths;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents
{
	public class StrollBehaviour : IAgentBehaviour
	{
		protected PathNetwork _pathNetwork;
		protected Cell _lastCell;

		public StrollBehaviour(PathNetwork pathNetwork)
		{
			_pathNetwork = pathNetwork;
		}

		virtual public void FillQueue(Queue<IBehaviourJob> AnimationJobs, GameEntity Owner, float dtime)
		{
			if (AnimationJobs.Count == 0)
			{
				Cell currentCell = Owner.Spatial.Cell;
				_pathNetwork.VisitCell(currentCell, Owner);
				Cell nextCell = SelectCell(currentCell, _lastCell, Owner);
				if (nextCell != null)
				{
					AnimationJobs.Enqueue(new MoveToJob(new Vector2(nextCell.X + 0.5f, nextCell.Y + 0.5f)));
				}

				_lastCell = currentCell;
			}
		}

		protected Cell SelectCell(Cell currentCell, Cell _lastCell, GameEntity owner)
		{
			IEnumerable<Cell> cells = _pathNetwork.GetNextCells(currentCell);
			// With no onward cells the agent heads to the nearest cell. Otherwise the
			// least-visited neighbour for this owner wins, with a random neighbour as fallback.
			if (cells == null || cells.Count() == 0)
			{
				return _pathNetwork.GetNearestCell(currentCell);
			}

			Cell cell =  _pathNetwork.GetLeastVisitedCell(cells, owner);
			if (cell != null)
			{
				return cell;
			}

			return _pathNetwork.GetRandomCell(cells);
		}
	}
}
