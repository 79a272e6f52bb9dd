namespace GalsaNia.Core.WebServices
{
	/// <summary>
	/// Turns JSON text into objects and back. RemoteServices.Converter holds the one in use.
	/// </summary>
	public interface IJsonConverter
	{
		T DeserializeObject<T>( string text );

		string SerializeObject( object value );

		/// <summary>
		/// Writes the values of the JSON text into an existing object; replaceValues replaces
		/// collections instead of adding to them.
		/// </summary>
		void PopulateObject( object data, string value, bool replaceValues = false );
	}
}
