using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using GalsaNia.Quatatia.User.Messages;

namespace GalsaNia.Quatatia.Modules.Settings.Scripts
{
	/// <summary>
	/// The settings window the menu opens: the player's name (typed over and sent), a login and
	/// password (set for this account, or used to log in to another one, which restarts
	/// the game as that user), the way back to the device's own account and the info links. The
	/// user manager closes it when the account changes. Its layout lives in its prefab.
	/// </summary>
	public class SettingsWindow : BaseWindow
	{
		#region Editor Public Members

		/// <summary>
		/// Shows the player's name; OnChangeName sends what is typed here.
		/// </summary>
		public UIInput NameInput;

		public UIInput LoginInput;

		public UIInput PasswordInput;

		/// <summary>
		/// The device's own account, which OnSwitchToOriginalAccount goes back to.
		/// </summary>
		public UILabel OriginalAccountLabel;

		#endregion


		#region Private Members

		private IUserManager _userManager;

		#endregion


		#region Protected Methods

		protected override void registerServices()
		{
			base.registerServices();
			_userManager = _serviceLocator.GetService<IUserManager>();
		}

		protected override void Init()
		{
			base.Init();
			AddSubscribtionForCleanup(_bus.Subscribe<UserNameChangedMessage>(OnUserNameChanged));
			NameInput.value = _userManager.User.Username;
			OriginalAccountLabel.text = _userManager.GetOriginalAccountIdentifier();
		}

		#endregion


		#region Public Methods

		public void OnSetAccount()
		{
			_userManager.SetAccountData(LoginInput.value, PasswordInput.value);
		}

		public void OnLogin()
		{
			_userManager.LoginWithUserdata(LoginInput.value, PasswordInput.value);
		}

		public void OnSwitchToOriginalAccount()
		{
			_userManager.SwitchToOriginalAccount();
		}

		public void OnChangeName()
		{
			_userManager.ChangeUserName(NameInput.value);
		}

		public void OnInfo()
		{
			_bus.Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(InfoPopupNotification),
				new[] { new NotificationButton(Loca.Get("alert_button_ok")) }, new StandardNotificationData())));
		}

		#endregion


		#region Private Methods

		private void OnUserNameChanged(UserNameChangedMessage message)
		{
			NameInput.value = _userManager.User.Username;
		}

		#endregion
	}
}
