namespace GalsaNia.Quatatia.Input.ContextMenu
{
	/// <summary>
	/// What a context menu button shows (sprite, tooltip) and does when clicked, enabled or not.
	/// </summary>
	public class ContextMenuButtonConfig
	{
		#region Constructors

		/// <summary>
		/// A hidden button (its slot stays empty).
		/// </summary>
		public ContextMenuButtonConfig(bool hide)
		{
			Hide = hide;
		}

		public ContextMenuButtonConfig(string toolTipKey, string spriteName, ContextMenuButton.ContextMenuButtonClicked onClick,
			bool enabled = true, string toolTip = null, bool closeOnClick = true, float progress = -1f,
			ContextMenuButton.ContextMenuButtonClicked clickWhileDisabledDelegate = null)
		{
			ToolTipKey = toolTipKey;
			SpriteName = spriteName;
			OnClick = onClick;
			Enabled = enabled;
			ToolTip = toolTip;
			CloseOnClick = closeOnClick;
			Progress = progress;
			ClickWhileDisabledDelegate = clickWhileDisabledDelegate;
		}

		#endregion

		#region Properties

		public bool Hide { get; private set; }

		public string ToolTipKey { get; private set; }

		public string SpriteName { get; private set; }

		public ContextMenuButton.ContextMenuButtonClicked OnClick { get; private set; }

		public bool Enabled { get; set; }

		public string ToolTip { get; private set; }

		public bool CloseOnClick { get; private set; }

		/// <summary>
		/// The fill level (0..1) the button shows, e.g. how satisfied an animal's need is; -1 for none.
		/// </summary>
		public float Progress { get; private set; }

		public ContextMenuButton.ContextMenuButtonClicked ClickWhileDisabledDelegate { get; private set; }

		#endregion
	}
}
