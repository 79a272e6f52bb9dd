using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Booster
{
	/// <summary>
	/// The number of boosters the player has to open changed.
	/// </summary>
	public class BoosterCountChangedMessage : MessageBase
	{
		public BoosterCountChangedMessage(object sender, int count) : base(sender)
		{
			Count = count;
		}

		public int Count { get; private set; }
	}
}
