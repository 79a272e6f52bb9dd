/*
 * Plays one named animation and finishes when neither it nor its "_forward" variant is still
 * playing; with no animator it is done at once. Update does nothing, and the methods are virtual
 * so subclasses can change this.
 */
using GalsaNia.Core.Game;
using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Park;

namespace GalsaNia.Quatatia.Modules.Agents
{
	public class SpecialAnimationJob : IBehaviourJob
	{
		private string _animationName;
		
		private Cell _direction;

		public SpecialAnimationJob(string specialAnimationName, Cell direction)
		{
			_animationName = specialAnimationName;
			_direction = direction;
		}

		virtual public void Start(GameEntity entity, IAnimator animator)
		{
			if (animator != null)
			{
				animator.Play(_animationName);
			}
		}

		virtual public bool IsDone(GameEntity entity, IAnimator animator)
		{
			if (animator == null)
			{
				return true;
			}

			return !animator.IsPlaying(_animationName) && !animator.IsPlaying(_animationName + "_forward");
		}

		virtual public void Update(GameEntity entity, IAnimator animator, float dtime)
		{
		}

		public Cell GetJobDirection()
		{
			return _direction;
		}
	}
}
