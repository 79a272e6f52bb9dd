using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Cards;

namespace GalsaNia.Quatatia.Modules.Statistics.Messages
{
	/// <summary>
	/// An action (e.g. "released") was done Count times with a card.
	/// </summary>
	public class UpdateStatActionMessage : MessageBase
	{
		public UpdateStatActionMessage(object sender, string action, ICard card, int count) : base(sender)
		{
			Action = action;
			Card = card;
			Count = count;
		}

		public string Action { get; private set; }

		public ICard Card { get; private set; }

		public int Count { get; private set; }
	}
}
