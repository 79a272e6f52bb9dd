using System;

namespace GalsaNia.Core.Util
{
	/// <summary>
	/// Converts the server's enum names into enum values.
	/// </summary>
	public static class EnumConverter<T> where T : struct
	{
		/// <summary>
		/// The value named by text; throws ArgumentException for a name T does not have.
		/// </summary>
		public static T Convert( string text, bool ignoreCase )
		{
			return (T)Enum.Parse( typeof (T), text, ignoreCase );
		}
	}
}
