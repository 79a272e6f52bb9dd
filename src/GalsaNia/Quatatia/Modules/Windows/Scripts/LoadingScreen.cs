/*
 * Shows a loading overlay that is driven by message-bus messages: Show turns it on with an
 * optional user name and message key, and Hide turns it off. In Awake it subscribes to both
 * messages, writes the game version, starts a dot animation and, when a Label is set, waits for
 * the user name. Once the user and settings are loaded, or an override name is given, SetUserName
 * asks the localization service for the label text.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using GalsaNia.Core;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Core.Utils;
using GalsaNia.Quatatia.Modules.Settings;
using GalsaNia.Quatatia.Services;
using GalsaNia.Quatatia.User;
using UnityEngine;
using Logger = GalsaNia.Core.Utils.Logger;

namespace GalsaNia.Quatatia.Modules.Windows.Scripts
{
	internal class ShowLoadingScreenMessage : IMessage
	{
		private readonly string _message;
		private readonly object _sender;

		public ShowLoadingScreenMessage(string message, object sender)
		{
			_message = message;
			_sender = sender;
		}

		/// <summary>
		/// When set, used as the shown name without waiting for the user or settings to load.
		/// </summary>
		public string UserName{ get; set; }

		public string Message
		{
			get { return _message; }
		}

		public object Sender
		{
			get { return _sender; }
		}
	}


	internal class HideLoadingScreenMessage : IMessage
	{
		private readonly object _sender;

		public HideLoadingScreenMessage(object sender)
		{
			_sender = sender;
		}

		public object Sender
		{
			get { return _sender; }
		}
	}

	public class LoadingScreen : MonoBehaviour
	{
		public UILabel Label;
		public UILabel Version;
		public UILabel UserId;

		public int DotCount = 3;
		public float DotDelay;

		private IMessageBus _bus;
		private IUserManager _user;
		private ILocalization _loca;
		private ISettingsManager _settings;
		private string _userNameOverride;
		private string _messageOverride;

		private void Awake()
		{
			IServiceLocator serviceLocator = ServiceLocator.Instance;
			_bus = serviceLocator.GetService<IMessageBus>();
			_user = serviceLocator.GetService<IUserManager>();
			_loca = serviceLocator.GetService<ILocalization>();
			_settings = serviceLocator.GetService<ISettingsManager>();

			_bus.Subscribe<ShowLoadingScreenMessage>(OnShow);
			_bus.Subscribe<HideLoadingScreenMessage>(OnHide);

			Version.text = Bootstrap.GameVersion.ToString();
			StartCoroutine(DisplayDots());
			if (Label != null)
				StartCoroutine(WaitForUserName());
		}

		private IEnumerator DisplayDots()
		{
			int counter = 0;
			while (gameObject.activeInHierarchy)
			{
				// Strips the previous dots and padding, then appends counter dots and DotCount
				// minus counter spaces, so the suffix is always DotCount characters wide. With
				// DotCount 3 it cycles "   ", ".  ", ".. ", "...".
				Label.text = Label.text.TrimEnd(' ', '.') + new String('.', counter) + new String(' ', DotCount - counter);

				if (counter < DotCount)
					counter++;
				else
					counter = 0;

				yield return new WaitForSeconds(DotDelay);
			}
		}

		private string GetDotSpaces()
		{
			string retVal = string.Empty;
			for(int i = 0; i < DotCount; i++) {
				retVal += " ";
			}
			return retVal;
		}

		private IEnumerator WaitForUserName()
		{
			// Polls once per frame.
			while ((_user.User == null || _settings.Settings == null) && string.IsNullOrEmpty(_userNameOverride))
			{
				yield return null;
			}

			SetUserName();
		}

		private void SetUserName()
		{
			var placeholders = new Dictionary<string, string>();
			if (!string.IsNullOrEmpty(_userNameOverride))
				placeholders.Add("user", _userNameOverride);
			else if(_settings.Settings.UsernameValidated)
				placeholders.Add("user", _user.User.Username);

			placeholders.Add("dots", GetDotSpaces());
			// The count exceeds one only when a "user" entry was added, which selects the
			// "_username" key. A message override replaces the key in either case.
			string key = "game_module_load_park" + (placeholders.Count > 1 ? "_username" : string.Empty);

			if (!string.IsNullOrEmpty(_messageOverride)) {
				key = _messageOverride;
 
			}
			_loca.GetStringLazyInit(Label, lLabel => lLabel.text, key, placeholders);
			// Reads _user.User.Id even when the name came from the override.
			UserId.text = Loca.Get("settings_user_id").Replace("$userID", _user.User.Id.ToString());
		}

		private void OnHide(HideLoadingScreenMessage obj)
		{
			Logger.Log("Hide LoadingScreen " + Time.realtimeSinceStartup);
			gameObject.SetActive(false);
		}

		private void OnShow(ShowLoadingScreenMessage obj)
		{
			_userNameOverride = obj.UserName;
			_messageOverride = obj.Message;

			// Runs before SetUserName so the label is updated on an active object.
			gameObject.SetActive(true);

			if (Label != null)
			{
				if ((_user.User == null || _settings.Settings == null) && string.IsNullOrEmpty(_userNameOverride))
				{
					StartCoroutine(WaitForUserName());
				}
				else
				{
					SetUserName();
				}
			}
		}
	}
}
