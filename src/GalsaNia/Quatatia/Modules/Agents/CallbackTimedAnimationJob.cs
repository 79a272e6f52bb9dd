/*
 * Counts the job's time down in Update and reports the end from IsDone, which also runs the
 * callback once; Start only begins the named animation, and only when an animator is given.
 */
using System;
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Agents
{
	/// <summary>
	/// Plays an animation for a fixed time, then runs the callback once.
	/// </summary>
	public class CallbackTimedAnimationJob : IBehaviourJob
	{
		#region Fields

		private readonly string _animationName;
		private readonly Cell _direction;
		private readonly Action _callback;
		private float _duration;
		private bool _done;

		#endregion

		#region Constructors

		public CallbackTimedAnimationJob(string animationName, float duration, Cell direction, Action callback)
		{
			_animationName = animationName;
			_duration = duration;
			_direction = direction;
			_callback = callback;
		}

		#endregion

		#region IBehaviourJob

		public void Start(GameEntity entity, IAnimator animator)
		{
			if (animator != null)
			{
				animator.Play(_animationName, true);
			}
		}

		public bool IsDone(GameEntity entity, IAnimator animator)
		{
			// The job keeps running while any time is left, even exactly zero: with duration 1 and
			// ticks of 0.5, only the third Update reaches -0.5 and ends it.
			if (_duration >= 0)
			{
				return false;
			}

			// Later IsDone calls still return true but do not run the callback again, because
			// _done is already set.
			if (!_done)
			{
				_done = true;
				if (_callback != null)
				{
					_callback();
				}
			}

			return true;
		}

		public void Update(GameEntity entity, IAnimator animator, float dtime)
		{
			_duration -= dtime;
		}

		public Cell GetJobDirection()
		{
			return _direction;
		}

		#endregion
	}
}
