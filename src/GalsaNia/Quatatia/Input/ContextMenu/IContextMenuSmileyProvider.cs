using GalsaNia.Quatatia.Modules.Moods;

namespace GalsaNia.Quatatia.Input.ContextMenu
{
	/// <summary>
	/// Gives the context menu the mood smiley of an entity.
	/// </summary>
	public interface IContextMenuSmileyProvider
	{
		Happyness GetHappyness();
	}
}
