namespace GalsaNia.Core.Service
{
	/// <summary>
	/// The program's settings, read by slash paths such as "cdn/baseurl".
	/// </summary>
	public interface IConfig
	{
		/// <summary>
		/// The text of the setting, or null when it is not set.
		/// </summary>
		string GetValue( string path );
	}
}
