/*
 * Carries one mood transition, the old and new Happyness values plus the cell where it happened,
 * to subscribers on the message bus.
 */
namespace GalsaNia.Quatatia.Modules.Moods
{
	using GalsaNia.Core.Game;
	using GalsaNia.Core.Messages;
	
	public class MoodChanged : MessageBase
	{
		public readonly Happyness oldMood;
		public readonly Happyness newMood;
		public readonly Cell location;
		
		public MoodChanged(object sender, Happyness oldMood, Happyness newMood, Cell location)
		:
		base(sender)
		{
			this.oldMood = oldMood;
			this.newMood = newMood;
			this.location = location;
		}
	}
}
