namespace GalsaNia.Quatatia.Input.ContextMenu
{
	/// <summary>
	/// Gives the (localised) name shown in the entity's context menu.
	/// </summary>
	public interface IContextMenuNameProvider
	{
		string GetName();
	}
}
