/*
 * Plays an animation and finishes once its duration, counted down by each Update's dtime, drops
 * below zero; with no animator it is done at once. GetJobDirection returns the cell given at
 * construction.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Park;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Agents
{
	public class TimedAnimationJob : IBehaviourJob
	{
		private string _animationName;

		private float _duration;
		
		private Cell _direction;
		
		public TimedAnimationJob(string animationName, float duration, Cell direction)
		{
			_animationName = animationName;
			_duration = duration;
			_direction = direction;
		}

		public void Start(GameEntity entity, IAnimator animator)
		{
			if (animator != null)
			{
				animator.Play(_animationName, true);
			}
		}

		public bool IsDone(GameEntity entity, IAnimator animator)
		{
			if (animator == null)
			{
				return true;
			}

			// Strictly below zero: a 2-second job updated once per second is done after the third
			// update.
			return _duration < 0;
		}

		public void Update(GameEntity entity, IAnimator animator, float dtime)
		{
			_duration -= dtime;
		}

		public Cell GetJobDirection()
		{
			return _direction;
		}
	}
}
