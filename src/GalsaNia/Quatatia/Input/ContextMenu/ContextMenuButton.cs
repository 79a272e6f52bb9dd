using UnityEngine;

namespace GalsaNia.Quatatia.Input.ContextMenu
{
	/// <summary>
	/// One button of an entity's context menu. Its Config says what it shows and does; a click
	/// runs the config's action (or the disabled action) and tells the menu through OnClicked.
	/// </summary>
	public class ContextMenuButton : MonoBehaviour
	{
		#region Delegates

		public delegate void ContextMenuButtonClicked(ContextMenuButton button);

		#endregion

		#region Events

		public event ContextMenuButtonClicked OnClicked;

		#endregion

		#region Properties

		public ContextMenuButtonConfig Config { get; set; }

		#endregion

		#region Methods

		/// <summary>
		/// NGUI click handler.
		/// </summary>
		public void OnClick()
		{
			if (Config == null || Config.Hide)
			{
				return;
			}

			var action = Config.Enabled ? Config.OnClick : Config.ClickWhileDisabledDelegate;
			if (action != null)
			{
				action(this);
			}

			if (OnClicked != null)
			{
				OnClicked(this);
			}
		}

		#endregion
	}
}
