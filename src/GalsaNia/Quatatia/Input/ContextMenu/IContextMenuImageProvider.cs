namespace GalsaNia.Quatatia.Input.ContextMenu
{
	/// <summary>
	/// Gives the image shown in the entity's context menu and its largest scale.
	/// </summary>
	public interface IContextMenuImageProvider
	{
		string ImageName { get; set; }

		float MaxScale { get; set; }
	}
}
