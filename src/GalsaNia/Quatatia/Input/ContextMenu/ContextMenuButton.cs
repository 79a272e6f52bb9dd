using GalsaNia.Quatatia.Modules.ToolTips;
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

		#region Fields

		private ContextMenuButtonConfig _config;

		#endregion

		#region Properties

		/// <summary>
		/// Setting it also puts the config's tooltip text on the button's ToolTip and its sprite on
		/// the button's UISprite (when it has one).
		/// </summary>
		public ContextMenuButtonConfig Config
		{
			get { return _config; }
			set
			{
				_config = value;
				ToolTip.Text = value != null ? value.ToolTip : null;
				var icon = GetComponent<UISprite>();
				if (icon != null)
				{
					icon.spriteName = value != null ? value.SpriteName : null;
				}
			}
		}

		/// <summary>
		/// The tooltip of the button's object (added when it has none).
		/// </summary>
		public ToolTip ToolTip
		{
			get
			{
				var toolTip = GetComponent<ToolTip>();
				return toolTip != null ? toolTip : gameObject.AddComponent<ToolTip>();
			}
		}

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
