namespace GalsaNia.Quatatia.Modules.Windows
{
	/// <summary>
	/// A window that takes the action object of the Navigate message that opens it.
	/// </summary>
	public interface IWindowActionProvider
	{
		void SetWindowAction(BaseWindowAction action);
	}
}
