using System.Collections.Generic;

namespace GalsaNia.Quatatia.Services
{
	/// <summary>
	/// A translation requested before the table was loaded: the key, its tokens, and where the text
	/// goes once it is known.
	/// </summary>
	public interface ITranslationPropertyReference
	{
		#region Methods

		string getKey();

		Dictionary<string, string> getTokens();

		void translateProperty( string translation );

		#endregion
	}
}
