namespace GalsaNia.Core.DataBinding
{
	/// <summary>
	/// The model behind a list entry or view, as a Binder hands it out.
	/// </summary>
	public interface IViewModel
	{
	}
}
