/*
 * Most tests go through Start, which resets Player, installs a fresh ServiceManager configured
 * with a default ServiceConfig and returns its message bus. They then publish messages on that bus
 * and check the scene tree or the PopupManager and Navigator singletons. Popup builds a
 * StandardNotification message with one button and a priority. The quit test instead builds the
 * whole game scene and takes its singletons down again in finally.
 */
using System.Collections.Generic;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Modules.Notifications.Messages;
using GalsaNia.Quatatia.Modules.Windows;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	private class TestWindow : BaseWindow
	{
	}

	private static IMessageBus Start()
	{
		Player.Reset();
		var locator = new ServiceManager();
		// Replaces the global ServiceLocator, so each test sees only the services configured here.
		ServiceLocator.Instance = locator;
		new ServiceConfig().ConfigureServiceLocator(locator);
		return locator.GetService<IMessageBus>();
	}

	private static ShowPopupMessage Popup(string title, PopupPriority priority, NotificationButton button)
	{
		return new ShowPopupMessage(null, new NotificationConfig(typeof(StandardNotification), new[] { button },
			new StandardNotificationData { Title = title, Content = "text", Priority = priority }));
	}

	[Fact]
	public void ButtonOfAPopupRunsItsCallbackAndClosesThePopup()
	{
		IMessageBus bus = Start();
		var pressed = new List<string>();
		var closed = new List<System.Type>();
		bus.Subscribe<PopupClosedMessage>(m => closed.Add(m.PopupType));

		// The callback is handed the notification and records its data's title.
		bus.Publish(Popup("Title", PopupPriority.PRIORITY_EXTERNAL, new NotificationButton("OK", n => pressed.Add(n.GetData().Title))));
		// One frame builds the popup before its title is looked for in the tree.
		Player.Frame();
		Assert.Contains("Title", Player.Execute("tree"));

		// A placeholder button carries a UIPlayAnimation, which the click starts; NotificationButton
		// runs the callback when it ends.
		Player.Execute("click PopupManager/StandardNotification/ButtonContainer/Button0");
		Assert.True(Player.RunUntil(() => closed.Count > 0, 2));

		Assert.Equal(new[] { "Title" }, pressed);
		Assert.Equal(new[] { typeof(StandardNotification) }, closed);
		Assert.Null(PopupManager.Instance.CurrentPopup);
	}

	[Fact]
	public void WaitingPopupsOpenByPriorityThenInArrivalOrder()
	{
		IMessageBus bus = Start();
		var shown = new List<string>();
		bus.Subscribe<PopupClosedMessage>(m => { });

		bus.Publish(Popup("first", PopupPriority.PRIORITY_EMAIL_REMINDER, new NotificationButton("OK")));
		bus.Publish(Popup("low", PopupPriority.PRIORITY_EMAIL_REMINDER, new NotificationButton("OK")));
		bus.Publish(Popup("high", PopupPriority.PRIORITY_USER_INTERACTION, new NotificationButton("OK")));
		bus.Publish(Popup("low2", PopupPriority.PRIORITY_EMAIL_REMINDER, new NotificationButton("OK")));

		// Each turn reads the open popup and closes it, which opens the next waiting one.
		for (int i = 0; i < 4; i++)
		{
			shown.Add(PopupManager.Instance.CurrentPopup.GetData().Title);
			PopupManager.Instance.CloseCurrentPopup();
		}

		// first opens at once because nothing else is showing; of those that waited, high outranks
		// the two low ones, which follow in arrival order.
		Assert.Equal(new[] { "first", "high", "low", "low2" }, shown);
	}

	[Fact]
	public void NavigateShowsAndClosesTheWindow()
	{
		IMessageBus bus = Start();

		bus.Publish(new Navigate(null, typeof(TestWindow), NavigateAction.Show, WindowMode.FullyModal));
		Player.Frame();
		Assert.Contains("Navigator/TestWindow", Player.Execute("tree"));
		Assert.IsType<TestWindow>(Navigator.Instance.CurrentWindow);

		bus.Publish(new Navigate(null, typeof(TestWindow), NavigateAction.Close, WindowMode.FullyModal));
		// Close takes effect without a frame, and the window is gone from the tree too.
		Assert.Null(Navigator.Instance.CurrentWindow);
		Assert.DoesNotContain("TestWindow", Player.Execute("tree"));
	}

	[Fact]
	public void EscapeAsksBeforeQuittingAndYesEndsTheGame()
	{
		Player.Reset();
		GameHost.Scene.Build();
		try
		{
			Player.Frame();
			Player.Execute("key Escape");
			Player.Frame();
			Assert.Contains("PopupManager/StandardNotification/Title [Transform, UILabel text=\"title_quit_confirm\"]", Player.Execute("tree"));

			// Button1 dismisses the question, and the frame counter still advances afterwards.
			Player.Execute("click PopupManager/StandardNotification/ButtonContainer/Button1");
			Assert.True(Player.RunUntil(() => PopupManager.Instance.CurrentPopup == null, 2));
			int running = Time.frameCount;
			Player.RunUntil(() => false, 0.2f);
			Assert.True(Time.frameCount > running);

			Player.Execute("key Escape");
			Player.Frame();
			// Button0 confirms quitting, after which the frame count stays still over half a
			// second.
			Player.Execute("click PopupManager/StandardNotification/ButtonContainer/Button0");
			Player.RunUntil(() => PopupManager.Instance.CurrentPopup == null, 2);
			int quit = Time.frameCount;
			Player.RunUntil(() => false, 0.5f);
			Assert.Equal(quit, Time.frameCount);
		}
		finally
		{
			// Bootstrap.Instance has a non-public setter, reached by reflection to null it; the
			// locator, modules and Player are then cleared so later tests do not see this game.
			typeof(Bootstrap).GetProperty("Instance").GetSetMethod(true).Invoke(null, new object[] { null });
			ServiceLocator.Instance = null;
			Alvario.Modules.Core.ModuleManager.UnregisterAllModules();
			Player.Reset();
		}
	}
}
