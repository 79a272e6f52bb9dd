/*
 * Wraps a set of named remote calls under the service name "user", which goes to the BaseService
 * constructor together with the remoting object. The constructor binds each public UpJsonCall
 * field to this service and to a name string, with a type argument per call. Each public method
 * asks RemoteServices for a new message, lets the matching call object write the method's
 * arguments into it, and queues the message with that same call object. Nothing is returned to the
 * caller. The constructor fills every field the methods use, so no method works on a call object
 * that has not been created.
 */
using System;
using System.Collections.Generic;

using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.WebServices;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.User.DataTransfer;
using GalsaNia.Quatatia.Modules.Rewards.DataTransfer;
using GalsaNia.Quatatia.Modules.Notifications.DataTransfer;
using GalsaNia.Quatatia.Modules.Statistics.DataTransfer;
using GalsaNia.Quatatia.Modules.Statistics;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;

namespace GalsaNia.Quatatia.User
{
	/// <summary>
	/// The call fields are public and created once per service instance; assigning a different
	/// object to one after construction changes which call object every later method prepares and
	/// queues.
	/// </summary>
	public class UserService : BaseService
	{
        public UpJsonCall<int?> loginAction;
        public UpJsonCall<int?> validateLogin;
        public UpJsonCall<bool> validateVersion;
        public UpJsonCall<Balance> getBalance;
        public UpJsonCall<GetAccountSettingsResponse> getAccountSettings;
        public UpJsonCall<GetLevelInfoResponse> getLevelInfo;
        public UpJsonCall<GetLevelUnlockRewardsResponse> getLevelUnlockRewards;
        public UpJsonCall<Dictionary<string, float>> getStatistics;
        public UpJsonCall<GetStatisticResponse> getStatistic;
        public UpJsonCall<List<AnimalAction>> getAnimalActions;
        public UpJsonCall<GetNotificationsResponse> getNotifications;
        public UpJsonCall<int> setNotificationFetched;
        public UpJsonCall<ChangeUserNameResponse> changeUserName;
		public UpJsonCall<List<VOPaymentConfig>> getPaymentConfig;
        public UpJsonCall<VOBonusAction> getPaymentOnceConfig;
        public UpJsonCall<JToken> getContentLocation;
        public UpJsonCall<JToken> changeLoginAndPassword;
        public UpJsonCall<int?> loginWithUserDataAction;
        public UpJsonCall<StartDataResponse> getStartData;
        public UpJsonCall<JToken> getAppSettings;
        public UpJsonCall<VOLevelChallenge> getLevelChallenge;
	
		/// <summary>
		/// The remoting object and the service name "user" go to BaseService, and every method
		/// below later obtains and queues its messages through RemoteServices.
		/// </summary>
		public UserService(IRemoteServices remoting) : base (remoting, "user")
		{
			// The name string given to each call object is set only here; the methods never pass a
			// name themselves, so this table alone decides which name each method's message is
			// built for.
			loginAction = new UpJsonCall<int?>(this, "loginAction");
			validateLogin = new UpJsonCall<int?>(this, "validateLogin");
			validateVersion = new UpJsonCall<bool>(this, "validateVersion");
			getBalance = new UpJsonCall<Balance>(this, "getBalance");
            getAccountSettings = new UpJsonCall<GetAccountSettingsResponse>(this, "getAccountSettings");
			getLevelInfo = new UpJsonCall<GetLevelInfoResponse>(this, "getLevelInfo");
            getLevelUnlockRewards = new UpJsonCall<GetLevelUnlockRewardsResponse>(this, "getLevelUnlockRewards");
            getNotifications = new UpJsonCall<GetNotificationsResponse>(this, "getNotifications");
            setNotificationFetched = new UpJsonCall<int>(this, "setNotificationFetched");

            getStatistics       = new UpJsonCall<Dictionary<string, float>>     (this, "getStatistics");
            getStatistic        = new UpJsonCall<GetStatisticResponse>          (this, "getStatistic");
            getAnimalActions    = new UpJsonCall<List<AnimalAction>>            (this, "getAnimalActions");

            changeUserName = new UpJsonCall<ChangeUserNameResponse>(this, "changeUserName");
			getPaymentConfig = new UpJsonCall<List<VOPaymentConfig>>(this, "getPamyentConfig");
			getPaymentOnceConfig = new UpJsonCall<VOBonusAction>(this, "getPamyentOnceConfig");
            getContentLocation = new UpJsonCall<JToken>(this, "getContentLocation");
            changeLoginAndPassword = new UpJsonCall<JToken>(this, "changeLoginAndPassword");
            loginWithUserDataAction = new UpJsonCall<int?>(this, "loginWithUserDataAction");
            getStartData = new UpJsonCall<StartDataResponse>(this, "getStartData");
            getAppSettings = new UpJsonCall<JToken>(this, "getAppSettings");
            getLevelChallenge = new UpJsonCall<VOLevelChallenge>(this, "getLevelChallenge");
		}
	
		#region Call's methods
	
		/// <summary>
		/// Pattern shared by every method here: create a fresh message, let the call object write
		/// the arguments into it, then queue it with that same call object; no message is reused
		/// between calls. Arguments are positional, so uniqueIdentifier, language and data must
		/// stay in this order.
		/// </summary>
		public void LoginAction(string uniqueIdentifier, string language, object data)
		{
			var message = RemoteServices.CreateMessage ();
			
			loginAction.PrepareMessage(message, uniqueIdentifier, language, data);
			
			RemoteServices.QueueMessage(loginAction, message);
		}
		
		/// <summary>
		/// Username and password go into the message in that order; nothing here checks for null or
		/// empty values, so whatever is given is passed on to PrepareMessage.
		/// </summary>
		public void ValidateLogin(string username, string password)
		{
			var message = RemoteServices.CreateMessage();
			
			validateLogin.PrepareMessage(message, username, password);
			
			RemoteServices.QueueMessage (validateLogin, message);
		}

        /// <summary>
        /// Only the version string is written into the message; this call object is typed bool.
        /// </summary>
        public void ValidateVersion(string version)
        {
			var message = RemoteServices.CreateMessage();
			
			validateVersion.PrepareMessage(message, version);
			
			RemoteServices.QueueMessage (validateVersion, message);
        }
		
		/// <summary>
		/// PrepareMessage is still called with the bare message, keeping the same create, prepare,
		/// queue order as the calls that carry arguments.
		/// </summary>
		public void GetBalance()
		{
			var message = RemoteServices.CreateMessage();
			
			getBalance.PrepareMessage(message);
			
			RemoteServices.QueueMessage (getBalance, message);
		}
		
		public void GetAccountSettings()
		{
            var message = RemoteServices.CreateMessage();
			
            getAccountSettings.PrepareMessage(message);
			
            RemoteServices.QueueMessage (getAccountSettings, message);
		}
		
		public void GetLevelInfo()
		{
			var message = RemoteServices.CreateMessage();
			
			getLevelInfo.PrepareMessage(message);
			
			RemoteServices.QueueMessage (getLevelInfo, message);
		}
		
		public void GetLevelUnlockRewards()
		{
			var message = RemoteServices.CreateMessage();
			
			getLevelUnlockRewards.PrepareMessage(message);
			
			RemoteServices.QueueMessage (getLevelUnlockRewards, message);
		}

		public void GetNotifications()
		{
			var message = RemoteServices.CreateMessage();
			
			getNotifications.PrepareMessage(message);
			
			RemoteServices.QueueMessage (getNotifications, message);
		}
		
		/// <summary>
		/// The notification id is written first and the parameter dictionary second; both are
		/// handed on as given, a null dictionary included.
		/// </summary>
		public void SetNotificationFetched(int id, 
			Dictionary<string, object> param)
		{
			var message = RemoteServices.CreateMessage();
			
			setNotificationFetched.PrepareMessage(message, id, param);
			
			RemoteServices.QueueMessage (setNotificationFetched, message);
		}

        public void GetStatistics()
        {
            var message = RemoteServices.CreateMessage();

            getStatistics.PrepareMessage(message);

            RemoteServices.QueueMessage(getStatistics, message);
        }

        public void GetAnimalActions()
        {
            var message = RemoteServices.CreateMessage();

            getAnimalActions.PrepareMessage(message);

            RemoteServices.QueueMessage(getAnimalActions, message);
        }

        /// <summary>
        /// An empty string is placed before statName, so the message carries two values with the
        /// statistic name second; GetStatistic("x") prepares String.Empty and then "x".
        /// </summary>
        public void GetStatistic(string statName)
        {
            var message = RemoteServices.CreateMessage();

            getStatistic.PrepareMessage(message, String.Empty, statName);

            RemoteServices.QueueMessage(getStatistic, message);
        }
		
		/// <summary>
		/// Only the new name is written; nothing is checked or returned here.
		/// </summary>
		public void ChangeUserName(string newName)
		{
			var message = RemoteServices.CreateMessage();

            changeUserName.PrepareMessage(message, newName);

            RemoteServices.QueueMessage (changeUserName, message);
		}

        public void GetPaymentConfig()
        {
            var message = RemoteServices.CreateMessage();

            getPaymentConfig.PrepareMessage(message);

            RemoteServices.QueueMessage(getPaymentConfig, message);
        }

        public void GetPaymentOnceConfig()
        {
            var message = RemoteServices.CreateMessage();

            getPaymentOnceConfig.PrepareMessage(message);

            RemoteServices.QueueMessage(getPaymentOnceConfig, message);
        }

        public void GetStartData()
        {
            var message = RemoteServices.CreateMessage();

            getStartData.PrepareMessage(message);

            RemoteServices.QueueMessage(getStartData, message);
        }

        /// <summary>
        /// The version string is the single argument; this call object is typed JToken rather than
        /// a dedicated class.
        /// </summary>
        public void GetContentLocation(string version)
		{
			var message = RemoteServices.CreateMessage();
			
			getContentLocation.PrepareMessage(message, version);
			
			RemoteServices.QueueMessage (getContentLocation, message);
		}

        /// <summary>
        /// Username comes before the new password, and no old password is among the arguments.
        /// </summary>
        public void ChangeLoginAndPassword(string username, string newPassword)
        {
			var message = RemoteServices.CreateMessage();
			
			changeLoginAndPassword.PrepareMessage(message, username, newPassword);
			
            RemoteServices.QueueMessage(changeLoginAndPassword, message);
        }

        /// <summary>
        /// Four values in fixed order: username, password, language, then data, the same trailing
        /// pair that LoginAction writes after its identifier.
        /// </summary>
        public void LoginWithUserDataAction(string username, string password, string language, object data)
		{
			var message = RemoteServices.CreateMessage();

            loginWithUserDataAction.PrepareMessage(message, username, password, language, data);
			
            RemoteServices.QueueMessage(loginWithUserDataAction, message);
		}

        public void GetAppSettings()
        {
            var message = RemoteServices.CreateMessage();

            getAppSettings.PrepareMessage(message);

            RemoteServices.QueueMessage(getAppSettings, message);
        }

        public void GetLevelChallenge()
        {
            var message = RemoteServices.CreateMessage();

            getLevelChallenge.PrepareMessage(message);

            RemoteServices.QueueMessage(getLevelChallenge, message);
        }

		#endregion
	}
}
