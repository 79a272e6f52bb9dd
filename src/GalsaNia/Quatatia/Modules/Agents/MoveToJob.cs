/*
 * Walks an entity in a straight line to a point at 1.3 units per second while playing the walk
 * animation. It counts as done within 0.1 of the target.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents
{
	public class MoveToJob : IBehaviourJob
	{
		public Vector2 _targetPosition;
		
		private Vector2 _moveDirection;
		
		private bool _justStarted;

		public MoveToJob(Vector2 targetPosition)
		{
			_targetPosition = targetPosition;
		}

		public Cell GetJobDirection()
		{
			return Cell.GetCell(0, 0);
		}

		public void Start(GameEntity entity, IAnimator animator)
		{
			_justStarted = true;
			animator.Play("walk", true);
		}

		public bool IsDone(GameEntity entity, IAnimator animator)
		{
			Vector2 currentPosition = new Vector2(entity.Spatial.X, entity.Spatial.Y);
			double distance = (currentPosition - _targetPosition).magnitude;
			return distance < 0.1;
		}

		public void Update(GameEntity entity, IAnimator animator, float dtime)
		{
			bool setDirection = false;
			Vector2 currentPosition = new Vector2(entity.Spatial.X, entity.Spatial.Y);
			Vector2 direction = (_targetPosition - currentPosition).normalized;
			// The animator's facing is reset on the first update, or when the heading drifts by
			// about 18 degrees or more (dot product 0.95 or less).
			if (_justStarted || animator != null && Vector2.Dot(direction, animator.Direction.normalized)  <= 0.95)
			{
				setDirection = true;
			}
			
			bool shouldBeFlipped;
			// If the largest signed component is also the largest by size, flip when x leads;
			// otherwise flip when x is smaller. For example, (0.8, 0.6) flips and (0.6, 0.8) does
			// not; for (-0.8, 0.6) the maxima differ, so it flips because -0.8 < 0.6.
			if (Mathf.Max(direction.x, direction.y) == Mathf.Max(Mathf.Abs(direction.x), Mathf.Abs(direction.y)))
			{
				shouldBeFlipped = direction.x > direction.y;
			}
			else
			{
				shouldBeFlipped = direction.x < direction.y;
			}
			
			if (entity.Spatial.Flipped != shouldBeFlipped)
			{
				entity.Spatial.Flip();
			}
			
			_moveDirection = direction;
			float distanceToMove = dtime * 1.3f;
			float newX = entity.Spatial.X + distanceToMove * direction.x;
			float newY = entity.Spatial.Y + distanceToMove * direction.y;
			if (setDirection)
			{
				// Planar y becomes negative z in the animator's direction.
				animator.Direction = new Vector3(_moveDirection.x, 0, -_moveDirection.y);
			}
			entity.Spatial.MoveTo(newX, newY);
			_justStarted = false;
		}
	}
}
