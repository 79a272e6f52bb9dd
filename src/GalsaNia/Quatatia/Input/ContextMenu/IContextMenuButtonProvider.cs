using System.Collections.Generic;

namespace GalsaNia.Quatatia.Input.ContextMenu
{
	/// <summary>
	/// A module that adds buttons to its entity's context menu and sets its standard buttons.
	/// </summary>
	public interface IContextMenuButtonProvider
	{
		IEnumerable<ContextMenuButtonConfig> GetButtonConfig();

		IEnumerable<ContextMenuBaseButtonConfig> GetBaseButtonConfigs();
	}
}
