using System.Linq;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Helper;
using GameServerStub;
using UnityEngine;
using Xunit;

/// <summary>
/// The host's scene, the admin panel pointed at the server stand-in, and the whole start
/// chain up to the player's park and balance.
/// </summary>
public class StartTests : JobTest
{
	[Fact]
	public void AdminPanelLoginLoadsTheParkAndShowsTheBalance()
	{
		User user = StartGame("start-test-device");

		var balance = GameObject.Find("BalanceWidget").GetComponent<BalanceWidget>().Current.Value;
		Assert.True(Player.RunUntil(() => !string.IsNullOrEmpty(balance.text), 10));
		Assert.Equal("start-test-device", user.DeviceId);
		Assert.Equal(StringUtils.FormatNumber(user.Money), balance.text);
		Instance own = Get<IInstanceManager>().Own;
		Assert.True(own.ParkManager.IsInitialized);
		Assert.True(own.EntityManager.GetEntities().Count() >= user.Objects.Values.Sum(list => list.Count));
	}
}
