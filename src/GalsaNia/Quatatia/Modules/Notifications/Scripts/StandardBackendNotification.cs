namespace GalsaNia.Quatatia.Modules.Notifications.Scripts
{
	/// <summary>
	/// The plain popup of a server notification (title, text, icon); closing it marks the
	/// notification fetched.
	/// </summary>
	public class StandardBackendNotification : BackendNotification<BackendNotificationData>
	{
		#region Editor Public Members

		public UILabel Title;
		public UILabel Content;
		public UISprite Icon;

		#endregion

		#region Protected Methods

		protected override void ProcessData(BackendNotificationData data)
		{
			base.ProcessData(data);
			_onClose = data.OnClose;
			Title.text = data.Title;
			Content.text = data.Content;
			Icon.gameObject.SetActive(!string.IsNullOrEmpty(data.Icon));
			Icon.spriteName = data.Icon;
		}

		#endregion
	}
}
