using System;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// Kind of a card. Filters combine kinds as bit flags; Unknown (no bit) matches every kind.
	/// </summary>
	[Flags]
	public enum CardType
	{
		Unknown = 0,
		Animal = 1,
		Baby = 2,
		Building = 4,
		Decoration = 8,
		Employee = 16,
		Enclosure = 32,
		Enclosure_Attachment = 64,
		Enclosure_Object = 128,
		Landmark = 256,
		Money = 512,
		Normal = 1024,
		Npc = 2048,
		Part = 4096
	}
}
