using System;
using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;
using GameHost;
using GalsaNia.Quatatia.Helper;
using GameServerStub;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Job 1 and 2: the host's scene, the admin panel pointed at the server stand-in, and the whole start
	/// chain up to the player's park and balance.
	/// </summary>
	public class StartTests : IDisposable
	{
		private readonly GameServer _server;

		public StartTests()
		{
			Player.Reset();
			_server = new GameServer( 0 );
			_server.Start();
		}

		public void Dispose()
		{
			Player.Reset();
			_server.Stop();
		}

		[Fact]
		public void AdminPanelLoginLoadsTheParkAndShowsTheBalance()
		{
			Scene.Build();
			Player.Frame();
			Player.Execute( "type UIRoot/AdminLoginPanel/DeviceIdLabel start-test-device" );
			Player.Execute( "type UIRoot/AdminLoginPanel/FakeUrl http://127.0.0.1:" + _server.Port );
			Player.Execute( "key Return" );

			var balance = GameObject.Find( "BalanceWidget" ).GetComponent<BalanceWidget>().Current.Value;
			Assert.True( Player.RunUntil( () => !string.IsNullOrEmpty( balance.text ) && ServiceLocator.Instance.GetService<IInstanceManager>().IsInitialized, 30 ) );

			var user = _server.State.LastLogin;
			Assert.Equal( "start-test-device", user.DeviceId );
			Assert.Equal( StringUtils.FormatNumber( user.Money ), balance.text );
			Instance own = ServiceLocator.Instance.GetService<IInstanceManager>().Own;
			Assert.True( own.ParkManager.IsInitialized );
			Assert.True( own.EntityManager.GetEntities().Count() >= user.Objects.Values.Sum( list => list.Count ) );
		}
	}
}
