using System;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// Category bits of every card type but decorations (a card's category, e.g. the enclosure
	/// kinds 1 to 64 of CardUtils.GetDefaultEnclosureCategoryForAnimal); the values come from the
	/// server's catalog.
	/// </summary>
	[Flags]
	public enum CardAnimalsEnclosuresCategory
	{
	}
}
