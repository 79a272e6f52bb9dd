namespace GalsaNia.Core.Service
{
	/// <summary>
	/// A service that reads its settings from the config when it is activated and again on
	/// Bootstrap's Reconfigure.
	/// </summary>
	public interface IConfigurable
	{
		void Configure( IConfig config );
	}
}
