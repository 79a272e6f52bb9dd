using System;
using System.Linq;
using GalsaNia.Core.Messages;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.User;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>
/// Account, error dialog and restart, debug panel, pause and the small outside links, through the
/// started game and the server stand-in.
/// </summary>
public class AccountTests : JobTest
{
	private bool ParkLoaded()
	{
		return ServiceLocator.Instance != null && Get<IInstanceManager>().IsInitialized;
	}

	/// <summary>
	/// Answers the method once with the error, then as before.
	/// </summary>
	private void FailOnce(string source, string method, int code, string message)
	{
		bool failed = false;
		_server.Register(source, method, c =>
		{
			if (failed)
			{
				return _server.State.Balance(c.Me);
			}
			failed = true;
			throw new RpcException(code, message);
		});
	}

	[Theory]
	[InlineData(500, "ErrorNotification")]
	[InlineData(28001, "MaintenanceNotification")]
	public void ServerErrorEndsInTheDialogAndClosingItRestartsTheGame(int code, string dialog)
	{
		StartGame("error-" + code);
		FailOnce("user", "getBalance", code, "server says no");

		Get<UserService>().GetBalance();

		Assert.True(Player.RunUntil(() => Player.Execute("tree").Contains("PopupManager/" + dialog), 10));
		Assert.Contains("server says no", Player.Execute("tree"));
		Assert.False(ParkLoaded());

		Player.Execute("send PopupManager/" + dialog + " OnClose");

		Assert.True(Player.RunUntil(ParkLoaded, 30));
		Assert.DoesNotContain(dialog, Player.Execute("tree"));
	}

	[Fact]
	public void ExceptionIsReportedToTheServerAndEndsInTheErrorDialog()
	{
		StartGame("error-exception");
		_server.Register("user", "getLevelInfo", c => null);

		Get<IUserManager>().RefreshLevel();

		Assert.True(Player.RunUntil(() => _server.State.ErrorReports.Count > 0 && Player.Execute("tree").Contains("PopupManager/ErrorNotification"), 10));
		var report = _server.State.ErrorReports[0]["report"];
		Assert.StartsWith("NullReferenceException", (string)report["Message"]);
		Assert.Contains("getLevelInfo", (string)report["LastRequest"]);
	}
}
