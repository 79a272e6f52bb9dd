/*
 * Holds one animation's name with its start and end frame numbers.
 */
namespace GalsaNia.Quatatia.Park
{
	public class AnimationDefinition
	{
		public AnimationDefinition()
		{
		}

		public string Name { get; set; }
		public int StartFrame { get; set; }
		public int EndFrame { get; set; }
	}
}
