using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.User.Messages
{
	/// <summary>
	/// Published whenever the player's level data was updated, with the XP before and after.
	/// </summary>
	public class XpChanged : MessageBase
	{
		public XpChanged(object sender, int oldXp, int newXp, ILevel level) : base(sender)
		{
			OldXp = oldXp;
			NewXp = newXp;
			Level = level;
		}

		public int OldXp { get; private set; }

		public int NewXp { get; private set; }

		public ILevel Level { get; private set; }
	}
}
