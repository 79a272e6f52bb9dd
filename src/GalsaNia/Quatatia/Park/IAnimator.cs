using UnityEngine;

namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// Plays the animations of an entity's view.
	/// </summary>
	public interface IAnimator
	{
		Vector3 Direction { get; set; }

		bool IsPlaying(string animationName);

		void Play(string animationName, bool loop = true, int startFrame = 0);
	}
}
