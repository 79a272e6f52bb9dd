using System;
using System.Reflection;
using GalsaNia.Core.Application;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Modules.Cards;
using GalsaNia.Quatatia.Modules.Notifications;
using GalsaNia.Quatatia.Park;
using GameHost;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>
/// Base of the job tests: a server stand-in of its own, and the game started as the host starts
/// it (scene, admin panel, the whole start chain) up to the loaded park and card catalog.
/// </summary>
public abstract class JobTest : IDisposable
{
	protected readonly GameServer _server;

	/// <summary>
	/// The device's files (PlayerPrefs, the game's caches) of this test run, apart from any other run.
	/// </summary>
	[System.Runtime.CompilerServices.ModuleInitializer]
	internal static void UseDataFolderOfThisRun()
	{
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", System.IO.Path.Combine(System.IO.Path.GetTempPath(), "game-tests-" + Environment.ProcessId));
	}

	protected JobTest()
	{
		Player.Reset();
		_server = new GameServer(0);
		_server.Start();
	}

	/// <summary>
	/// Ends the game and stops the test's server.
	/// </summary>
	public void Dispose()
	{
		EndGame();
		_server.Stop();
	}

	/// <summary>
	/// Ends the game as its restart does, and forgets the scene objects that keep the first
	/// instance and the pins' subscription to its bus, so the next StartGame starts a game of its
	/// own (the server keeps its state).
	/// </summary>
	protected void EndGame()
	{
		if (ServiceLocator.Instance != null)
		{
			Get<IMessageBus>().Publish(new DeInitializeApplicationMessage(this));
		}
		foreach (Type type in new[] { typeof(Bootstrap), typeof(SeasonEventButton) })
		{
			type.GetProperty("Instance").GetSetMethod(true).Invoke(null, new object[] { null });
		}
		typeof(GameEntityPinComponent).GetField("_subscriptions", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		ServiceLocator.Instance = null;
		Alvario.Modules.Core.ModuleManager.UnregisterAllModules();
		Player.Reset();
	}

	protected static T Get<T>()
	{
		return ServiceLocator.Instance.GetService<T>();
	}

	/// <summary>
	/// Whether the wanted popup is shown; a popup before it that other parts of the game opened at
	/// the start (welcome, rating ...) is closed as the player would close it.
	/// </summary>
	protected static bool Shows(Func<INotification, bool> wanted)
	{
		if (PopupManager.Instance.CurrentPopup != null && !wanted(PopupManager.Instance.CurrentPopup))
		{
			PopupManager.Instance.CloseCurrentPopup();
		}
		return PopupManager.Instance.CurrentPopup != null && wanted(PopupManager.Instance.CurrentPopup);
	}

	protected static bool Shows<T>()
	{
		return Shows(popup => popup is T);
	}

	protected User StartGame(string deviceId)
	{
		Scene.Build();
		Player.Frame();
		Player.Execute("type UIRoot/AdminLoginPanel/DeviceIdLabel " + deviceId);
		Player.Execute("type UIRoot/AdminLoginPanel/FakeUrl http://127.0.0.1:" + _server.Port);
		Player.Execute("key Return");
		Assert.True(Player.RunUntil(() => ServiceLocator.Instance != null && Get<IInstanceManager>().IsInitialized
			&& ((IInitializable)Get<ICardManager>()).IsInitialized, 30));
		return _server.State.LastLogin;
	}
}
