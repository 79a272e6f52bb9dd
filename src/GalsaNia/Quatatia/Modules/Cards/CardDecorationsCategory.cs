using System;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// Category bits of decoration cards; the values come from the server's catalog.
	/// </summary>
	[Flags]
	public enum CardDecorationsCategory
	{
	}
}
