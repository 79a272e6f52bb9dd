namespace GalsaNia.Quatatia.Input.ContextMenu
{
	/// <summary>
	/// Gives the context menu the button of its own slot outside the regular buttons.
	/// </summary>
	public interface IContextMenuSpecialButtonProvider
	{
		ContextMenuButtonConfig GetSpecialButton();
	}
}
