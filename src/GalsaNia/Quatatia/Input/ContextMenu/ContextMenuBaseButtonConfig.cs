namespace GalsaNia.Quatatia.Input.ContextMenu
{
	/// <summary>
	/// Settings of one of the standard buttons every entity menu has (remove to inventory, move,
	/// flip): tooltip, enabled, an optional confirmation and the action while disabled.
	/// </summary>
	public class ContextMenuBaseButtonConfig
	{
		#region Enums

		public enum BaseButtonType
		{
			Remove,
			Move,
			Flip,
			Inventory
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Without a tooltip the button's is empty (the menu localizes it, and an empty key stays empty).
		/// </summary>
		public ContextMenuBaseButtonConfig(BaseButtonType type, string toolTip = "", bool enabled = true,
			ContextMenuButton.ContextMenuButtonClicked clickWhileDisabledDelegate = null, bool showConfirm = false,
			string confirmText = null, bool hide = false)
		{
			Type = type;
			ToolTip = toolTip;
			Enabled = enabled;
			ClickWhileDisabledDelegate = clickWhileDisabledDelegate;
			ShowConfirm = showConfirm;
			ConfirmText = confirmText;
			Hide = hide;
		}

		/// <summary>
		/// A button without a tooltip of its own.
		/// </summary>
		public ContextMenuBaseButtonConfig(BaseButtonType type, bool enabled)
			: this(type, string.Empty, enabled)
		{
		}

		#endregion

		#region Properties

		public BaseButtonType Type { get; private set; }

		public string ToolTip { get; private set; }

		public bool Enabled { get; private set; }

		public ContextMenuButton.ContextMenuButtonClicked ClickWhileDisabledDelegate { get; private set; }

		public bool ShowConfirm { get; private set; }

		public string ConfirmText { get; private set; }

		public bool Hide { get; private set; }

		#endregion
	}
}
