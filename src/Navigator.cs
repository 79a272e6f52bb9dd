using System;
using System.Collections.Generic;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Navigator.Messages;
using GalsaNia.Quatatia.Modules.Windows;
using GalsaNia.Quatatia.User.Messages;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// The window manager: shows and closes the windows named by Navigate messages, one at a time.
/// A window's object is made from its prefab (Resources "Windows/" + type name) on first use and
/// kept, inactive, while closed. Showing a window closes the one open before; a FullyModal window
/// turns the modal overlay on. The application's de-initialisation (a restart) closes the window
/// open, and no window opens until the restart's login, so nothing of the torn-down game runs.
/// </summary>
public class Navigator : MonoBehaviour
{
	#region Constants

	public const string PREFAB_PATH = "Windows/";

	#endregion

	#region Editor Public Members

	/// <summary>
	/// Blocks the screen behind a fully modal window.
	/// </summary>
	public UIWidget ModalOverlay;

	#endregion

	#region Private Members

	private readonly Dictionary<Type, BaseWindow> _windows = new Dictionary<Type, BaseWindow>();
	private IMessageBus _bus;
	private bool _deInitialized;

	#endregion

	#region Public Members

	public static Navigator Instance { get; private set; }

	/// <summary>
	/// The window shown, or null.
	/// </summary>
	public BaseWindow CurrentWindow { get; private set; }

	#endregion

	#region Public Methods

	/// <summary>
	/// Creates the manager's object and subscribes it to the bus.
	/// </summary>
	public static Navigator Create(IMessageBus bus)
	{
		var root = new GameObject("Navigator");
		var navigator = root.AddComponent<Navigator>();
		var overlay = new GameObject("ModalOverlay");
		overlay.transform.parent = root.transform;
		navigator.ModalOverlay = overlay.AddComponent<UIWidget>();
		overlay.SetActive(false);
		navigator.Setup(bus);
		return navigator;
	}

	public void Setup(IMessageBus bus)
	{
		Instance = this;
		_bus = bus;
		_bus.Subscribe<Navigate>(OnNavigate);
		_bus.Subscribe<ToggleOverlayMessage>(msg => ModalOverlay.gameObject.SetActive(msg.ShowOverlay));
		_bus.Subscribe<UserMessage>(msg => _deInitialized = false);
		_bus.Subscribe<DeInitializeApplicationMessage>(msg =>
		{
			_deInitialized = true;
			if (CurrentWindow != null)
			{
				Close();
			}
		});
	}

	#endregion

	#region Private Methods

	private void OnNavigate(Navigate msg)
	{
		if (msg.Action == NavigateAction.Show)
		{
			if (!_deInitialized)
			{
				Show(msg);
			}
		}
		else if (CurrentWindow != null && CurrentWindow.GetType() == msg.ScreenType)
		{
			Close();
		}
	}

	private void Show(Navigate msg)
	{
		if (CurrentWindow != null)
		{
			Close();
		}

		BaseWindow window = GetWindow(msg.ScreenType);
		window.ShowFadeIn = msg.ShowFadeIn;
		var actionProvider = window as IWindowActionProvider;
		if (actionProvider != null && msg.WindowAction != null)
		{
			actionProvider.SetWindowAction(msg.WindowAction);
		}

		CurrentWindow = window;
		ModalOverlay.gameObject.SetActive(msg.Mode == WindowMode.FullyModal);
		window.gameObject.SetActive(true);
		_bus.Publish(new WindowOpenedMessage(this, msg.ScreenType));
	}

	private void Close()
	{
		BaseWindow window = CurrentWindow;
		CurrentWindow = null;
		ModalOverlay.gameObject.SetActive(false);
		window.gameObject.SetActive(false);
		_bus.Publish(new WindowClosedMessage(this, window.GetType()));
	}

	/// <summary>
	/// The window's object is created inactive, so the window wakes up only once its action is set.
	/// </summary>
	private BaseWindow GetWindow(Type type)
	{
		BaseWindow window;
		if (_windows.TryGetValue(type, out window))
		{
			return window;
		}

		GameObject prefab = Resources.Load<GameObject>(PREFAB_PATH + type.Name);
		GameObject windowObject = (GameObject) Object.Instantiate(prefab);
		windowObject.SetActive(false);
		windowObject.name = type.Name;
		windowObject.transform.parent = transform;

		window = (BaseWindow) windowObject.GetComponent(type);
		if (window == null)
		{
			window = (BaseWindow) windowObject.AddComponent(type);
		}

		// The end of the close animation finishes the close.
		UIPlayAnimation animation = window.GetComponent<UIPlayAnimation>();
		if (animation != null)
		{
			animation.onFinished.Add(new EventDelegate(window.OnAnimFinished));
		}

		Wire(window);
		_windows[type] = window;
		return window;
	}

	/// <summary>
	/// The editor wiring of the window's prefab, which a blank placeholder prefab lacks: the text
	/// resource of the prefab's name holds lines "widget-path click method" (a click on the widget
	/// calls the window's method with the widget), "widget-path change method" and "widget-path
	/// submit method" (a change of the input's value, or its submit, calls it); a fourth field names
	/// the part of the window whose method is called (e.g. a view inside it), instead of the window.
	/// </summary>
	private static void Wire(BaseWindow window)
	{
		TextAsset wiring = Resources.Load<TextAsset>(PREFAB_PATH + window.GetType().Name);
		if (wiring == null)
		{
			return;
		}
		foreach (string line in wiring.text.Split('\n'))
		{
			string[] parts = line.Trim().Split(' ');
			Transform widget = parts.Length >= 3 ? window.transform.Find(parts[0]) : null;
			if (widget == null)
			{
				continue;
			}
			string method = parts[2];
			GameObject sender = widget.gameObject;
			if (parts[1] == "change" || parts[1] == "submit")
			{
				UIInput input = widget.GetComponent<UIInput>();
				(parts[1] == "change" ? input.onChange : input.onSubmit).Add(new EventDelegate(() => window.SendMessage(method, sender)));
			}
			else
			{
				UIButtonMessage message = widget.gameObject.AddComponent<UIButtonMessage>();
				// A placeholder widget gets a blank target of its own first.
				Object.DestroyImmediate(message.target);
				message.target = parts.Length > 3 ? window.transform.Find(parts[3]).gameObject : window.gameObject;
				message.functionName = method;
			}
		}
	}

	#endregion
}
