/*
 * Runs the player's account session: logging in, loading account settings and level, tracking XP
 * and switching between the device's own account and a stored name/password account. Login sends
 * either a hashed, salted device identifier or credentials kept in PlayerPrefs to the user
 * service. Each service request reports back through an event wired in the constructor. A
 * successful credential check or credential login requests account settings; their handler stores
 * the user and settings and requests level info, whose first reply publishes UserMessage. Account
 * switching writes or deletes the PlayerPrefs credential keys and restarts the app, so the next
 * Login call takes the other path.
 */
using System;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Settings.Messages;
using GalsaNia.Quatatia.Modules.Settings.Scripts;
using GalsaNia.Quatatia.Park.Messages;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User.DataTransfer;
using GalsaNia.Quatatia.User.Messages;
using Newtonsoft.Json.Linq;
using UnityEngine;
using Logger = GalsaNia.Core.Utils.Logger;

namespace GalsaNia.Quatatia.User
{
    /// <summary>
    /// Both provider interfaces are served by one object, whose user and level state is filled in
    /// by service callbacks.
    /// </summary>
    public class UserManager : IUserLevelProvider, IUserManager
    {
        /// <summary>
        /// Result codes the login endpoints return: 1 is success, 0 and the negatives are failures
        /// that getLoginMessage turns into log text.
        /// </summary>
        private const int FAILURE = 0;

        private const int FAILURE_CREDENTIAL_INVALID = -3;

        private const int FAILURE_IDENTITY_AMBIGUOUS = -2;

        private const int FAILURE_IDENTITY_NOT_FOUND = -1;

        private const int FAILURE_UNCATEGORIZED = -4;

        private const int SUCCESS = 1;

        /// <summary>
        /// When both keys are present, Login uses the stored name and password instead of the
        /// device identity.
        /// </summary>
        private const string PlayerPrefsPasswordKey = "ZooMo_Acc_Pass";
        private const string PlayerPrefsNameKey = "ZooMo_Acc_Name";

        /// <summary>
        /// These record the device's own account name and id; they are written only while no stored
        /// account name exists, and GetOriginalAccountIdentifier reads them.
        /// </summary>
        private const string PlayerPrefsOriginalName = "ZooMo_Origin_Name";
        private const string PlayerPrefsOriginalUserId = "ZooMo_Origin_UserId";

        /// <summary>
        /// Passed together with hash=true to the device identifier lookup in LoginInternal.
        /// </summary>
        private const string DeviceIdentifierSalt = "DEVICE_ID_SALT_PLACEHOLDER";

        /// <summary>
        /// Set on the first level info after login and cleared on DeInitializeApplicationMessage,
        /// so UserMessage is published once per app initialisation.
        /// </summary>
        private bool _initialized;

        /// <summary>
        /// A single instance that is updated in place, so callers holding the object returned by
        /// Level see later changes.
        /// </summary>
        private readonly UserLevel _level;

        private readonly IMessageBus _messageBus;

        private readonly GalsaNia.Quatatia.Modules.Settings.ISettingsManager _settingsManager;

        /// <summary>
        /// Stays null until account settings arrive; changeUserName_OnComplete dereferences it.
        /// </summary>
        private IUser _user;

        private readonly UserService _userService;

        // TEMP user data temporer speicher zum anlegen eines neuen users
        private string tmpUsername;
        /// <summary>
        /// Holds the values from SetAccountData until ChangeLoginAndPasswordOnComplete runs, which
        /// clears them after a full success.
        /// </summary>
        private string tmpPassword;

        /// <summary>
        /// Every service request used here gets its completion handler wired at this point.
        /// changeUserName has its own error handler that resets the name flags, while
        /// getPaymentOnceConfig, changeLoginAndPassword and loginWithUserDataAction get no error
        /// handler.
        /// </summary>
        public UserManager(UserService userService, IMessageBus messageBus, GalsaNia.Quatatia.Modules.Settings.ISettingsManager settingsManager)
        {
            _messageBus = messageBus;
            _messageBus.Subscribe<XpReceivedMessage>(onXpReceived);
            _messageBus.Subscribe<DeInitializeApplicationMessage>(OnDeInitializeApp);

            _userService = userService;
            _userService.loginAction.OnComplete += logionAction_OnComplete;
            _userService.loginAction.OnError += onError;

            _userService.validateVersion.OnComplete += validateVersion_OnComplete;
            _userService.validateVersion.OnError += onError;

            _userService.validateLogin.OnComplete += validateLogin_OnComplete;
            _userService.validateLogin.OnError += onError;

            _userService.getAccountSettings.OnComplete += getAccountSettings_OnComplete;
            _userService.getAccountSettings.OnError += onError;

            _userService.getLevelInfo.OnComplete += getLevelInfo_OnComplete;
            _userService.getLevelInfo.OnError += onError;

            _userService.changeUserName.OnComplete += changeUserName_OnComplete;
            _userService.changeUserName.OnError += changeUserName_OnError;

            _userService.getPaymentOnceConfig.OnComplete += GetPaymentOnceConfig_onComplete;

            _userService.changeLoginAndPassword.OnComplete += ChangeLoginAndPasswordOnComplete;
            _userService.loginWithUserDataAction.OnComplete += LoginWithUserdataOnComplete;

            _settingsManager = settingsManager;

            // Each simulation tick may request the payment offer config and always writes the DB
            // cache.
            _messageBus.Subscribe<SimTickMessage>(OnSimulationTick);

            _level = new UserLevel();
            _initialized = false;
            // kill first payment if legacy key is set
            if (PlayerPrefs.HasKey("MFZMobile_firstPaymentDone")) {
                PlayerPrefs.DeleteKey("MFZMobile_firstPaymentDone");
            }
        }

        #region properties

        public ILevel Level
        {
            get { return _level; }
        }

        public IUser User
        {
            get { return _user; }
        }

        #endregion

        private void OnSimulationTick(SimTickMessage obj)
        {
            // firstPayment if MFZMobile_firstPaymentDone not set (first start) or 1 (offer canceled)
            if (!PlayerPrefs.HasKey("MFZMobile_firstPaymentDone") || PlayerPrefs.GetInt("MFZMobile_firstPaymentDone") == 1) {
                GetPaymentBonusAction();
            }
            DBCache.Instance.WriteCache();
        }

        #region Get

        private void GetPaymentBonusAction()
        {
            _userService.GetPaymentOnceConfig();
        }

        private void GetPaymentOnceConfig_onComplete(VOBonusAction data)
        {
            // The returned config goes straight to the widget singleton.
            FirstPremiumWidget.Instance.SetupPaymentAction(data);
        }

        /// <summary>
        /// Both flags are set before the server answers. The completion and error handlers
        /// overwrite them, setting both false on failure.
        /// </summary>
        public void ChangeUserName(string newName)
        {
            _userService.ChangeUserName(newName);
            _settingsManager.Settings.FriendFeatureEnabled = true;
            _settingsManager.Settings.UsernameValidated = true;
        }
        #endregion

        #region commands

        public void GrantedXp(ReceivedXp xp)
        {
            // The old level is read before UpdateLevel mutates _level, so LevelUp can carry the
            // previous and the new level.
            int oldLevel = _level.Level;
            UpdateLevel(xp);
            // The level-up event follows the flag sent with the XP, not a comparison of the old
            // and new level numbers; XpChanged is published either way.
            if (xp.LevelUp)
            {
                Logger.Log("[User]LevelUp!");
                _messageBus.Publish(new LevelUp(this, oldLevel, _level, xp.Rewards, xp.NewStoryTasks));
            }
        }

        public void Login(string deviceId = "", string language = "")
        {
            // Both keys are required; if only one is stored, the device identity path is used.
            if (PlayerPrefs.HasKey(PlayerPrefsNameKey) && PlayerPrefs.HasKey(PlayerPrefsPasswordKey)) {
                LoginInternalWithUserData(
                    PlayerPrefs.GetString(PlayerPrefsNameKey),
                    PlayerPrefs.GetString(PlayerPrefsPasswordKey),
                    language);
            }
            else {
                LoginInternal(deviceId, language);
            }
        }

        public void RefreshLevel()
        {
            // The reply arrives in getLevelInfo_OnComplete, which updates _level and may publish
            // UserMessage.
            _userService.GetLevelInfo();
        }

        public void ValidateLogin(string username, string password)
        {
            _userService.ValidateLogin(username, password);
        }

        public void ValidateVersion(Version gameVersion)
        {
            // The version goes to the service as a string, and the outcome is published as
            // GameVersionValidatedMessage.
            _userService.ValidateVersion(gameVersion.ToString());
        }

        #endregion

        #region Callbacks

        private void changeUserName_OnComplete(ChangeUserNameResponse response)
        {
            if (response.Success)
            {
                _user.Username = response.Username;
                // update original username    
                if ( !PlayerPrefs.HasKey(PlayerPrefsNameKey)) {
                    // A failed PlayerPrefs write is ignored, so the flag update and the message
                    // below still happen.
                    try {
                        PlayerPrefs.SetString(UserManager.PlayerPrefsOriginalName, _user.Username);
                    }
                    catch (Exception) { }
                }

                _settingsManager.Settings.UsernameValidated = true;
            }
            else
            {
                _settingsManager.Settings.FriendFeatureEnabled = false;
                _settingsManager.Settings.UsernameValidated = false;
            }
            // Published on success and failure alike, with the full response.
            _messageBus.Publish(new UserNameChangedMessage(this, response));
        }

        private void changeUserName_OnError(WebError error)
        {
            _settingsManager.Settings.FriendFeatureEnabled = false;
            _settingsManager.Settings.UsernameValidated = false;
            onError(error);
        }

        private void getAccountSettings_OnComplete(GetAccountSettingsResponse response)
        {
            // The same response object serves as the current user and as the settings below; it is
            // assigned first because the origin keys read its fields.
            _user = response;
            // origin name & id    
            if ( !PlayerPrefs.HasKey(PlayerPrefsNameKey)) {
                try {
                    // An empty name is stored when the friend feature is off, which makes
                    // GetOriginalAccountIdentifier fall back to the stored id.
                    PlayerPrefs.SetString(UserManager.PlayerPrefsOriginalName, _user.FriendFeatureEnabled ?  _user.Username : string.Empty);
                    PlayerPrefs.SetString(UserManager.PlayerPrefsOriginalUserId, _user.Id.ToString());
                }
                catch (Exception) { }
            }
            _settingsManager.Settings = response;
            // Chains on to level info, so login completes only once that reply arrives.
            RefreshLevel();

            _messageBus.Publish(new SettingsChangedMessage(this, response));
            // Debug access is recomputed from the role on every settings load.
            Bootstrap.DebugAccess = _user.Role == UserRole.Admin;
            PaymentController.Instance.Setup(82, "de", 1, response.Id);
        }

        private void getLevelInfo_OnComplete(GetLevelInfoResponse response)
        {
            // The level is updated before UserMessage goes out, so listeners already see the
            // loaded level.
            UpdateLevel(response);
            if ( !_initialized)
            {
                _initialized = true;
                _messageBus.Publish(new UserMessage(this));
                Logger.Log("Login time: " + Time.realtimeSinceStartup);
            }
        }

        /// <summary>
        /// For example, null, 1 and -4 (FAILURE_UNCATEGORIZED) all match no case and give the
        /// unknown-error text.
        /// </summary>
        private string getLoginMessage(int? response)
        {
            if (response.HasValue)
            {
                switch (response.Value)
                {
                    case FAILURE:
                        return "Login: Fehler beim Login";

                    case FAILURE_IDENTITY_NOT_FOUND:
                        return "Login: User nicht gefunden";

                    case FAILURE_IDENTITY_AMBIGUOUS:
                        return "Login: User nicht eindeutig";

                    case FAILURE_CREDENTIAL_INVALID:
                        return "Login: Falscher Username oder Passwort";
                }
            }
            return "Login: Unbekannter Fehler";
        }

        private string GetUniqueDeviceIdentifier(bool hash = false, string salt = "")
        {
            return UniqueIdentifier.Instance.GetUniqueDeviceIdentifier(hash, salt);
        }

        /// <summary>
        /// Handles replies to the device-identity login; only success moves on, by requesting start
        /// data.
        /// </summary>
        private void logionAction_OnComplete(int? response)
        {
            // Comparing int? with an int is false for null, so a null response goes to the else
            // branch and logs the unknown-error text.
            if (response == SUCCESS)
            {
                Logger.Log("Du bist jetzt eingeloggt!");
                _userService.GetStartData();
            }
            else
            {
                Logger.Log(getLoginMessage(response));
            }
        }

        private void OnDeInitializeApp(DeInitializeApplicationMessage message)
        {
            _initialized = false;
        }

        private void onError(WebError error)
        {
        }

        private void onXpReceived(XpReceivedMessage message)
        {
            GrantedXp(message.ReceivedXp);
        }

        private void UpdateLevel(ILevel level)
        {
            // The old XP is taken before Update because _level changes in place; the message
            // carries the incoming XP and the shared _level.
            var oldXp = _level.Xp;
            _level.Update(level);
            _messageBus.Publish(new XpChanged(this, oldXp, level.Xp, _level));
        }

        /// <summary>
        /// Success here requests account settings, which enters the same chain as a credential
        /// login.
        /// </summary>
        private void validateLogin_OnComplete(int? response)
        {
            if (response == SUCCESS)
            {
                Logger.Log("Du bist jetzt eingeloggt!");
                _userService.GetAccountSettings();
            }
            else
            {
                Logger.Log(getLoginMessage(response));
            }
        }

        private void validateVersion_OnComplete(bool response)
        {
            _messageBus.Publish(new GameVersionValidatedMessage(this, response));
        }

        #endregion Callbacks

        #region Login with provided accounts

        // Set or change login name and password for ech device

        public void SetAccountData(string username, string password)
        {
            // Check if both fields contain a string
            if ( !String.IsNullOrEmpty(username) && !String.IsNullOrEmpty(password)) {
                // tmp user data to store after result
                tmpUsername = username;
                tmpPassword = password;
                // The reply is handled in ChangeLoginAndPasswordOnComplete, which reads the tmp
                // fields.
                _userService.ChangeLoginAndPassword(username, password);
            }
            else {
                // An empty name or password shows an error popup only; no request is sent and the
                // tmp fields stay unchanged.
                ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new NotificationButton[]
                {
                  new NotificationButton(Loca.Get("alert_button_ok"))
                }, new StandardNotificationData()
                {
                    Title = Loca.Get("account_error_title"),
                    Content = Loca.Get("name_or_passwort_error_text"),
                    Icon = "error"
                })));
                return;
            }
        }

        private void ChangeLoginAndPasswordOnComplete(JToken jToken)
        {          
            // The login and password parts of the reply are checked independently, and each
            // failure shows its own popup.
            var loginSuccess = (bool)jToken["login"]["success"];                        
            if ( !loginSuccess) {
                var loginState = (string)jToken["login"]["state"];
                
                // The state "same_name" counts as a login success, so it shows no popup and can
                // still reach the success branch.
                if (loginState == "same_name")
                {
                    loginSuccess = true;
                }
                else
                {
                  ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new NotificationButton[]
                    {
                      new NotificationButton(Loca.Get("alert_button_ok"))
                    }, new StandardNotificationData()
                    {
                        Title = Loca.Get("account_error_title"),
                        Content = Loca.Get("user_exists_error_text"),
                        Icon = "error"
                    })));
                }
            }

            var passwordResult = (bool)jToken["password"]["result"];
            if ( !passwordResult) {
              ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new NotificationButton[]
                {
                  new NotificationButton(Loca.Get("alert_button_ok"))
                }, new StandardNotificationData()
                {
                    Title = Loca.Get("account_error_title"),
                    Content = Loca.Get("set_password_error_text"),
                    Icon = "error"
                })));

            }
            // The success popup appears only when both the login and password parts succeeded.
            if (loginSuccess && passwordResult) {
                // save user data
                try {
                    if (PlayerPrefs.HasKey(PlayerPrefsPasswordKey)) {
                        PlayerPrefs.SetString(PlayerPrefsPasswordKey, tmpPassword);
                    }
                    
                    tmpPassword = string.Empty;

                    if (PlayerPrefs.HasKey(PlayerPrefsNameKey)) {
                        PlayerPrefs.SetString(PlayerPrefsNameKey, tmpUsername);
                    }

                    tmpUsername = string.Empty;
                }
                catch (Exception) { }

                // Show success
                ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new NotificationButton[]
                {
                  new NotificationButton(Loca.Get("alert_button_ok"))
                }, new StandardNotificationData()
                {
                    Title = Loca.Get("set_account_success_title"),
                    Content = Loca.Get("set_account_success_text"),
                    Icon = "success"
                })));
            }            
        }

        public void SwitchToOriginalAccount()
        {
            // Removing both keys makes Login use the device identifier after the restart below.
            if (PlayerPrefs.HasKey(PlayerPrefsPasswordKey) ) {
                PlayerPrefs.DeleteKey(PlayerPrefsPasswordKey);
            }
            if (PlayerPrefs.HasKey(PlayerPrefsNameKey)) {
                PlayerPrefs.DeleteKey(PlayerPrefsNameKey);
            }

            // SetupView
            _messageBus.Publish(new Navigate(this, typeof(SettingsWindow), NavigateAction.Close, WindowMode.FullyModal, null, true));
            // The settings window is closed before the restart is requested.
            RestartApp();
        }

        public void LoginWithUserdata(string username, string password) {

            // Username and password must not be null because Trim is called on them. The trim is
            // used only for the emptiness check, so "  bob " is stored with its spaces.
            if (!String.IsNullOrEmpty(username.Trim()) && !String.IsNullOrEmpty(password.Trim())) {
                // save user data
                try {
                    // Stored before the restart so that Login finds both keys and takes the
                    // credential path.
                    PlayerPrefs.SetString(PlayerPrefsNameKey, username);
                    PlayerPrefs.SetString(PlayerPrefsPasswordKey, password);
                }
                catch (Exception) { }

                // SetupView
                _messageBus.Publish(new Navigate(this, typeof(SettingsWindow), NavigateAction.Close, WindowMode.FullyModal, null, true));

                RestartApp();
            }
            else {
                ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new NotificationButton[]
                {
                  new NotificationButton(Loca.Get("alert_button_ok"))
                }, new StandardNotificationData()
                {
                    Title = Loca.Get("account_error_title"),
                    Content = Loca.Get("name_or_password_empty_error"),
                    Icon = "error"
                })));
                return;
            }
        }

        private void LoginInternal(string deviceId = "", string language = "")
        {
            //if there is language language should be taken from parameter 
            string systemLanguage = (!Application.isEditor && Application.isMobilePlatform) || string.IsNullOrEmpty(language.Trim()) ? Application.systemLanguage.ToString() : language.Trim();

            // Sent with the login as extra data, under the keys deviceOS and gameVersion.
            var debugData = new System.Collections.Generic.Dictionary<string, string>();
            if (Application.isEditor || !Application.isMobilePlatform)
            {
                debugData.Add("deviceOS", "Windows");
            }
            else
            {
                debugData.Add("deviceOS", Application.platform == RuntimePlatform.Android ? "Android" : "iOS");
            }
            debugData.Add("gameVersion", Bootstrap.GameVersion.ToString());


            //hack send device id parameter from command line
            if ((Application.isEditor || !Application.isMobilePlatform) && !string.IsNullOrEmpty(deviceId.Trim()))
            {
                _userService.LoginAction(deviceId.Trim(), systemLanguage, debugData);
            }
            else
            {
                // Otherwise the identifier comes hashed with the salt constant.
                _userService.LoginAction(GetUniqueDeviceIdentifier(true, DeviceIdentifierSalt), systemLanguage, debugData);
            }
        }

        /// <summary>
        /// Applies the same language and debug data rules as LoginInternal; the result arrives in
        /// LoginWithUserdataOnComplete.
        /// </summary>
        private void LoginInternalWithUserData(string username, string password, string language = "")
        {
            var debugData = new System.Collections.Generic.Dictionary<string, string>();

            string systemLanguage = (!Application.isEditor && Application.isMobilePlatform) || string.IsNullOrEmpty(language.Trim()) ? Application.systemLanguage.ToString() : language.Trim();

            if (Application.isEditor || !Application.isMobilePlatform)
            {
                debugData.Add("deviceOS", "Windows");
            }
            else
            {
                debugData.Add("deviceOS", Application.platform == RuntimePlatform.Android ? "Android" : "iOS");
            }
            debugData.Add("gameVersion", Bootstrap.GameVersion.ToString());

            _userService.LoginWithUserDataAction(username, password, systemLanguage, debugData);

        }

        private void RestartApp()
        {
            Bootstrap.Instance.RestartGame();
        }

        /// <summary>
        /// Success requests account settings. Failure shows a popup and calls
        /// SwitchToOriginalAccount, which deletes the stored credentials and restarts, so the next
        /// start logs in with the device identity.
        /// </summary>
        private void LoginWithUserdataOnComplete (int? response) {
            if (response == SUCCESS)                
            {
                _userService.GetAccountSettings();
            }
            else {
                ServiceLocator.Instance.GetService<GalsaNia.Core.Messages.IMessageBus>().Publish(new ShowPopupMessage(this, new NotificationConfig(typeof(StandardNotification), new NotificationButton[]
                {
                  new NotificationButton(Loca.Get("alert_button_ok"))
                }, new StandardNotificationData()
                {
                    Title = Loca.Get("account_error_title"),
                    Content = Loca.Get("switch_account_error_text"),
                    Icon = "error"
                })));

                SwitchToOriginalAccount();
            }
        }

        /// <summary>
        /// Returns an empty string if no original name was ever written, the stored name if it is
        /// non-empty, and otherwise the stored user id. For example, an empty stored name returns
        /// the id string.
        /// </summary>
        public string GetOriginalAccountIdentifier()
        {
            if ( !PlayerPrefs.HasKey(PlayerPrefsOriginalName)) {
                return string.Empty;
            }

            if (PlayerPrefs.HasKey(PlayerPrefsOriginalName) && !string.IsNullOrEmpty(PlayerPrefs.GetString(PlayerPrefsOriginalName))) {
                return PlayerPrefs.GetString(PlayerPrefsOriginalName);
            }
            return PlayerPrefs.GetString(PlayerPrefsOriginalUserId);
        }

        #endregion
    }
}
