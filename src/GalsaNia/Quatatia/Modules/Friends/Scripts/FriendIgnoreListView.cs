/*
 * Shows the player's ignore list one page at a time and lets them add a user by name or remove
 * one, each after a confirm popup. Every request goes through the ignore manager, whose completion
 * events are subscribed in Init and dropped in DeInit. A page result rebuilds the rows and the
 * pager, and a successful add or remove reloads the current page. The name or id to act on is kept
 * in a field from opening a popup until its OK callback, so only the latest popup's target is
 * used.
 */
using GalsaNia.Core.DataBinding;
using GalsaNia.Quatatia.Modules.Friends.Ignore;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Services;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Friends.Scripts
{
	public class FriendIgnoreListView : ViewModelBehavior 
	{
		public UITable IgnoredUsersTable;
		public UILabel PagerLabel;
		public UIButton PrevPageBtn;
		public UIButton NextPageBtn;
		/// <summary>
		/// Page size; rows are created up to this count and reused for later pages.
		/// </summary>
		public int EntriesPerPage;
		public GameObject IgnoredUserPrefab;
		public UIInput BlockInput;

		private VOFriend[] _ignoreList;
		private int _ignoreListTotal = 0;
		private int _ignoreListOffset = 0;
		private IgnoreManager _ignoreManager;
		private List<IgnoredUserViewModel> _viewModels = new List<IgnoredUserViewModel>();
		/// <summary>
		/// _tmpUserName and _tmpUserId hold the target of the open popup until OK is pressed.
		/// </summary>
		private string _tmpUserName;
		private int _tmpUserId;

		protected override void registerServices()
		{
			base.registerServices();
			_ignoreManager = _serviceLocator.GetService<IgnoreManager>();
		}

		public override void OnAwake()
		{
			// Pressing return submits the input instead of adding a new line.
			BlockInput.onReturnKey = UIInput.OnReturnKey.Submit;
		}
		
		protected override void Init()
		{
			base.Init();
			_ignoreManager.OnGetIgnoresComplete += OnGetIgnoresResult;
			_ignoreManager.OnIgnoreUserComplete += OnIgnoreUserResult;
			_ignoreManager.OnRemoveIgnoredUserComplete += OnRemoveIgnoreResult;
			// The field starts with a localized prompt as its value.
			BlockInput.value = Loca.Get("ignore_list_add_input");
		}

		protected override void DeInit()
		{
			base.DeInit();
			_ignoreManager.OnGetIgnoresComplete  -= OnGetIgnoresResult;
			_ignoreManager.OnIgnoreUserComplete  -= OnIgnoreUserResult;
			_ignoreManager.OnRemoveIgnoredUserComplete  -= OnRemoveIgnoreResult;
		}

		public void Refresh()
		{
			_ignoreListOffset = 0;
			_ignoreManager.getIgnores(EntriesPerPage, _ignoreListOffset);
		}
		
		public void OnRemoveClicked(GameObject go)
		{
			IViewModel vm = go.GetComponent<Binder>().GetViewModel();
			IgnoredUserViewModel tableVm = vm as IgnoredUserViewModel;
			ShowRemoveIgnorePopup(tableVm.IgnoredUser.Id, tableVm.IgnoredUser.Name);
		}

		public void OnBlockUser()
		{
			ShowIgnoreUserPopup(BlockInput.value);
		} 
		
		public void OnNextPage()
		{
			// _ignoreListOffset changes only when the result arrives, not here.
			_ignoreManager.getIgnores(EntriesPerPage, _ignoreListOffset + EntriesPerPage);
		}
		
		public void OnPrevPage()
		{
			// OnGetIgnoresResult disables this button at offset 0 or below, so the button is
			// usable only from a later page.
			_ignoreManager.getIgnores(EntriesPerPage, _ignoreListOffset - EntriesPerPage);
		}

		private void OnGetIgnoresResult(object sender, IgnoreEventArgs response)
		{
			if (response != null && response.data != null)
			{
				_ignoreListOffset = response.offset;
				_ignoreListTotal = response.total;
				_ignoreList = response.data.ToArray();
				// Rows are only ever added, never destroyed; the pool grows to EntriesPerPage on
				// the first result.
				while (_viewModels.Count < EntriesPerPage)
				{
					GameObject pref = NGUITools.AddChild(IgnoredUsersTable.gameObject, IgnoredUserPrefab);
					_viewModels.Add(pref.GetComponent<IgnoredUserViewModel>());
				}

				// All rows are hidden first, so a short last page shows no rows left from the
				// previous page.
				foreach (IgnoredUserViewModel vm in _viewModels)
				{
					vm.gameObject.SetActive(false);
				}
				for (int i = 0; i < EntriesPerPage && i < _ignoreList.Length; i++)
				{
					_viewModels[i].IgnoredUser = _ignoreList[i] ;
					_viewModels[i].gameObject.SetActive(true);
				}
				// Asks the table to lay out again after rows were shown or hidden.
				IgnoredUsersTable.repositionNow = true;
				
				// With offset 20, page size 10 and total 30, 30 >= 30 turns Next off; with a total
				// of 31 it stays on.
				if(_ignoreListOffset + EntriesPerPage >= _ignoreListTotal)
				{
					NextPageBtn.isEnabled = false;
				}
				else
				{
					NextPageBtn.isEnabled = true;
				}

				if (_ignoreListOffset <= 0 )
				{
					PrevPageBtn.isEnabled = false;
				}
				else
				{
					PrevPageBtn.isEnabled = true;
				}
				// The pager container is hidden when everything fits on one page.
				PrevPageBtn.transform.parent.gameObject.SetActive(PrevPageBtn.isEnabled || NextPageBtn.isEnabled); 
				
				// Integer division gives page offset/size + 1 of (total-1)/size + 1: offset 10,
				// size 10 and total 25 show "2 / 3", and a total of 0 shows "1 / 1".
				PagerLabel.text = _ignoreListOffset/EntriesPerPage + 1 + " / " + ((_ignoreListTotal - 1) / EntriesPerPage + 1);
			}
		}

		public void ShowIgnoreUserPopup(string userName)
		{
			_tmpUserName = userName;
			NotificationConfig configData = new NotificationConfig(typeof(StandardNotification), new NotificationButton[]{
				new NotificationButton(Loca.Get("alert_button_ok"),IgnoreUser,string.Empty),
				new NotificationButton(Loca.Get("alert_button_cancel"),null,string.Empty)
			}, new StandardNotificationData(){Title = Loca.Get("confirmation_ignore_sender_title"), Content = Loca.Get("confirmation_ignore_sender","name", _tmpUserName), Icon = "freundschaftkündigen"});

			_bus.Publish(new ShowPopupMessage(this, configData));
		}

		public void IgnoreUser(INotification n)
		{
			// The input is cleared before the request; the name comes from _tmpUserName, stored
			// when the popup opened.
			BlockInput.value = string.Empty;
			_ignoreManager.createIgnoreByUsername(_tmpUserName);
		}

		private void OnIgnoreUserResult(object sender, IgnoreEventArgs response)
		{
			if (response.success)
			{
				// Reloads the page at the current offset so the new entry and total show.
				_ignoreManager.getIgnores(EntriesPerPage, _ignoreListOffset);
			}
			else
			{
				_bus.Publish(new ShowErrorMessage(this, Loca.Get("general_error")));
			}
		}

		public void ShowRemoveIgnorePopup(int userId, string userName)
		{
			_tmpUserId = userId;
			NotificationConfig configData = new NotificationConfig(typeof(StandardNotification), new NotificationButton[]{
				new NotificationButton(Loca.Get("alert_button_ok"),RemoveIgnore,string.Empty),
				new NotificationButton(Loca.Get("alert_button_cancel"),null,string.Empty)
			}, new StandardNotificationData(){Title = Loca.Get("confirmation_unignore_sender_title"), Content = Loca.Get("confirmation_unignore_sender","name", userName), Icon = "icon_hands"});

			_bus.Publish(new ShowPopupMessage(this, configData));
		}
		
		public void RemoveIgnore(INotification n)
		{
			_ignoreManager.removeIgnore(_tmpUserId);
		}
		
		private void OnRemoveIgnoreResult(object sender, IgnoreEventArgs response)
		{
			if (response.success)
			{
				// Reloads the current page so the removed user disappears and the total and pager
				// update.
				_ignoreManager.getIgnores(EntriesPerPage, _ignoreListOffset);
			}
			else
			{
				_bus.Publish(new ShowErrorMessage(this, Loca.Get("general_error")));
			}

		}
	}
}
