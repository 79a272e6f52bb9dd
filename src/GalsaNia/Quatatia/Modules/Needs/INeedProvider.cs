using GalsaNia.Core.Game.Entities;
using GalsaNia.Quatatia.Modules.Jobs;
using GalsaNia.Quatatia.Modules.Moods;

namespace GalsaNia.Quatatia.Modules.Needs
{
	/// <summary>
	/// An agent with needs (food, toilet, animals ...) that the park's objects satisfy.
	/// </summary>
	public interface INeedProvider
	{
		GameEntity Owner { get; set; }

		/// <summary>
		/// The need shown in the agent's bubble.
		/// </summary>
		JobType BubbleNeed { get; set; }

		/// <summary>
		/// The agent's mood compared with the other agents of the park (set by the visitor manager).
		/// </summary>
		Happyness RelativeHappyness { get; set; }

		float GetHappyness();

		float GetNeedValue(JobType need);

		/// <summary>
		/// Whether a need is strong enough that the agent heads for it.
		/// </summary>
		bool HasTargetNeed();
	}
}
