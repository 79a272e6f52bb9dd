using System;
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Navigator.Messages;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// Opens the popups asked for by ShowPopupMessage, one at a time. Waiting popups are queued: the
/// highest priority goes first, equal priorities in arrival order; a popup waits for its delay and,
/// unless its data allows otherwise, until no fully modal window is open (a
/// window that leaves the resources usable lets popups show over it). The popup's object is made from its
/// prefab (Resources "Popups/" + type name) and gets the popup component; closing it destroys the
/// object and publishes PopupClosedMessage.
/// </summary>
public class PopupManager : MonoBehaviour
{
	#region Constants

	public const string PREFAB_PATH = "Popups/";

	#endregion

	#region Editor Public Members

	/// <summary>
	/// Blocks the screen behind an open popup.
	/// </summary>
	public UIWidget ModalOverlay;

	#endregion

	#region Private Members

	private readonly List<ShowPopupMessage> _queue = new List<ShowPopupMessage>();
	private IMessageBus _bus;
	private GameObject _currentObject;
	private Type _currentType;

	#endregion

	#region Public Members

	public static PopupManager Instance { get; private set; }

	public INotification CurrentPopup { get; private set; }

	#endregion

	#region Public Methods

	/// <summary>
	/// Creates the manager's object and subscribes it to the bus.
	/// </summary>
	public static PopupManager Create(IMessageBus bus)
	{
		var root = new GameObject("PopupManager");
		var manager = root.AddComponent<PopupManager>();
		var overlay = new GameObject("ModalOverlay");
		overlay.transform.parent = root.transform;
		manager.ModalOverlay = overlay.AddComponent<UIWidget>();
		overlay.SetActive(false);
		manager.Setup(bus);
		return manager;
	}

	public void Setup(IMessageBus bus)
	{
		Instance = this;
		_bus = bus;
		_bus.Subscribe<ShowPopupMessage>(OnShowPopup);
	}

	public void CloseCurrentPopup()
	{
		if (CurrentPopup != null)
		{
			ClosePopup(CurrentPopup);
		}
	}

	/// <summary>
	/// Removes the popup if it is the one shown, then shows the next waiting one.
	/// </summary>
	public void ClosePopup(INotification popup)
	{
		if (popup == null || popup != CurrentPopup)
		{
			return;
		}
		Type closedType = _currentType;
		CurrentPopup = null;
		_currentType = null;

		popup.OnClosed();
		Object.Destroy(_currentObject);
		_currentObject = null;
		ModalOverlay.gameObject.SetActive(false);

		_bus.Publish(new PopupClosedMessage(this, closedType));
		ShowNext();
	}

	#endregion

	#region Private Methods

	private void OnShowPopup(ShowPopupMessage msg)
	{
		_queue.Add(msg);
		ShowNext();
	}

	/// <summary>
	/// Waiting popups whose delay or window rule held them back get their turn here.
	/// </summary>
	private void Update()
	{
		if (CurrentPopup == null && _queue.Count > 0)
		{
			ShowNext();
		}
	}

	private void ShowNext()
	{
		if (CurrentPopup != null)
		{
			return;
		}
		ShowPopupMessage next = null;
		foreach (ShowPopupMessage msg in _queue)
		{
			if (IsReady(msg) && (next == null || GetPriority(msg) > GetPriority(next)))
			{
				next = msg;
			}
		}
		if (next == null)
		{
			return;
		}
		_queue.Remove(next);
		Open(next);
	}

	private bool IsReady(ShowPopupMessage msg)
	{
		if (msg.Delay > 0)
		{
			return false;
		}
		bool modalWindow = Navigator.Instance != null && Navigator.Instance.ModalOverlay.gameObject.activeSelf;
		return !modalWindow || msg.Data == null || msg.Data.ShowWhenWindowOpen;
	}

	private static PopupPriority GetPriority(ShowPopupMessage msg)
	{
		return msg.Data != null ? msg.Data.Priority : default(PopupPriority);
	}

	private void Open(ShowPopupMessage msg)
	{
		GameObject prefab = Resources.Load<GameObject>(PREFAB_PATH + msg.PopupType.Name);
		GameObject popupObject = (GameObject) Object.Instantiate(prefab);
		popupObject.name = msg.PopupType.Name;
		popupObject.transform.parent = transform;

		Component popup = popupObject.GetComponent(msg.PopupType);
		if (popup == null)
		{
			popup = popupObject.AddComponent(msg.PopupType);
		}

		CurrentPopup = (INotification) popup;
		_currentType = msg.PopupType;
		_currentObject = popupObject;
		ModalOverlay.gameObject.SetActive(true);

		CurrentPopup.Setup(this, msg.Data, msg.Buttons);
	}

	#endregion
}
