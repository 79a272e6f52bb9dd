namespace GalsaNia.Quatatia.Services
{
	/// <summary>
	/// Numeric game settings by name, from the server's constants table.
	/// </summary>
	public interface IGameConstants
	{
		#region Methods

		float GetNumber( string key );

		bool HasConstant( string key );

		#endregion
	}
}
