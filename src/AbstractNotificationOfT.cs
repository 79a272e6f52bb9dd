using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using UnityEngine;

/// <summary>
/// Base of every popup. The popup manager creates the popup's object and calls Setup with the
/// data and buttons of a ShowPopupMessage; the popup shows the data in ProcessData and closes
/// through Close (a close animation may run first) or CloseInstant, which runs the OnClose
/// callback and tells the manager, which removes the popup and shows the next one.
/// </summary>
public abstract class AbstractNotification<T> : ViewModelBehavior, INotification where T : INotificationData
{
	#region Editor Public Members

	/// <summary>
	/// Lays out the buttons; one copy of ButtonPrefab is added to it per NotificationButton.
	/// </summary>
	public UITable ButtonContainer;
	public GameObject ButtonPrefab;

	#endregion

	#region Protected Members

	protected T _data;
	protected NotificationDelegate _onClose;

	/// <summary>
	/// Set while the close animation runs; OnAnimFinished then closes the popup.
	/// </summary>
	protected bool _closing;

	#endregion

	/// <summary>
	/// The bound buttons, in order.
	/// </summary>
	protected List<NotificationButton> _buttons = new List<NotificationButton>();

	/// <summary>
	/// The popup's data (set by Setup).
	/// </summary>
	protected T Data
	{
		get { return _data; }
	}

	#region Public Members

	public PopupManager Manager { get; set; }

	/// <summary>
	/// True from Setup until the manager has closed the popup.
	/// </summary>
	public bool IsOpen { get; private set; }

	#endregion

	#region INotification

	public INotificationData GetData()
	{
		return _data;
	}

	public virtual void Close()
	{
		InternalClose();
	}

	/// <summary>
	/// Runs the OnClose callback and removes the popup; a popup already closed stays closed.
	/// </summary>
	public virtual void CloseInstant()
	{
		if (!IsOpen)
		{
			return;
		}
		if (_onClose != null)
		{
			_onClose(this);
		}
		Manager.ClosePopup(this);
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Called by the popup manager once the popup's object exists.
	/// </summary>
	public void Setup(PopupManager manager, INotificationData data, IEnumerable<NotificationButton> buttons)
	{
		Manager = manager;
		IsOpen = true;
		_closing = false;
		_data = (T) data;
		ProcessData(_data);
		if (buttons != null)
		{
			AddButtons(buttons);
		}
		AddSubscribtionForCleanup(_bus.Subscribe<CloseCurrentPopupMessage>(OnCloseMessage));

		// The end of the close animation finishes the close.
		UIPlayAnimation animation = GetComponent<UIPlayAnimation>();
		if (animation != null)
		{
			animation.onFinished.Add(new EventDelegate(OnAnimFinished));
		}
	}

	/// <summary>
	/// Called by the popup manager when it removes the popup.
	/// </summary>
	public void OnClosed()
	{
		IsOpen = false;
		foreach (NotificationButton button in _buttons)
		{
			button.Deregister();
		}
		_buttons.Clear();
	}

	public virtual void AddButtons(IEnumerable<NotificationButton> buttons)
	{
		foreach (NotificationButton button in buttons)
		{
			AddButton(button);
		}
	}

	/// <summary>
	/// Fired by the UIPlayAnimation when an open or close animation ends.
	/// </summary>
	public virtual void OnAnimFinished()
	{
		if (_closing)
		{
			_closing = false;
			CloseInstant();
		}
	}

	public void ShowButtons()
	{
		foreach (NotificationButton button in _buttons)
		{
			button.Show();
		}
	}

	public void HideButtons()
	{
		foreach (NotificationButton button in _buttons)
		{
			button.Hide();
		}
	}

	#endregion

	#region Protected Methods

	protected virtual void ProcessData(T data)
	{
	}

	/// <summary>
	/// Adds a copy of ButtonPrefab to ButtonContainer and binds the button to it.
	/// </summary>
	protected virtual void AddButton(NotificationButton buttonInfo)
	{
		GameObject buttonObject = NGUITools.AddChild(ButtonContainer.gameObject, ButtonPrefab);
		ButtonContainer.repositionNow = true;
		buttonObject.name = "Button" + _buttons.Count;
		buttonInfo.Notification = this;
		buttonInfo.Register(buttonObject.GetComponent<UIButton>());
		_buttons.Add(buttonInfo);
	}

	/// <summary>
	/// Plays the close animation when there is one; without it the popup closes at once.
	/// </summary>
	protected virtual void InternalClose()
	{
		UIPlayAnimation animation = GetComponent<UIPlayAnimation>();
		if (animation != null)
		{
			_closing = true;
			animation.Play(false);
		}
		else
		{
			CloseInstant();
		}
	}

	/// <summary>
	/// A CloseCurrentPopupMessage closes this popup when it is the one shown.
	/// </summary>
	protected virtual void OnCloseMessage(CloseCurrentPopupMessage msg)
	{
		if (Manager.CurrentPopup == (INotification) this)
		{
			CloseInstant();
		}
	}

	#endregion
}
