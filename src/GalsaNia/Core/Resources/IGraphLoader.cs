namespace GalsaNia.Core.Resources
{
	/// <summary>
	/// Reads its definitions from the root node of a loaded data file.
	/// </summary>
	public interface IGraphLoader
	{
		void Load( IGraphSerializer element );
	}
}
