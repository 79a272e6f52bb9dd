using System;
using GalsaNia.Core.Facades;
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Modules.Windows;

/// <summary>
/// Message asking the window system to open or act on the window of the given type. All values are
/// fixed once it is constructed.
/// </summary>
public class Navigate : MessageBase
{
	/// <summary>
	/// Fade-in (a scene change) defaults to on and the mode to Regular. data may be null.
	/// </summary>
	public Navigate(object sender, Type windowType, NavigateAction action, WindowMode windowMode = WindowMode.Regular, BaseWindowAction data = null, bool sceneChange = true) : base(sender)
	{
		ScreenType = windowType;
		Action = action;
		Mode = windowMode;
		WindowAction = data;
		ShowFadeIn = sceneChange;
	}

	public Type ScreenType { get; private set; }
	public NavigateAction Action { get; private set; }
	public WindowMode Mode { get; private set; }
	public BaseWindowAction WindowAction { get; private set; }
	public bool ShowFadeIn { get; private set; }
}
