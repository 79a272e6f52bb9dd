/*
 * Passes server-granted XP through ReceivedXp and UserLevel to check the level-up the game sees.
 */
using GalsaNia.Quatatia.User;
using GameServerStub;
using Newtonsoft.Json;
using Xunit;

/// <summary>XP granted by the server reaches the player's level as the game reads it.</summary>
public class LevelTests
{
	[Fact]
	public void GrantedXpCarriesTheLevelUpAndTheNewLevel()
	{
		var server = new GameServer(0);
		var player = server.State.UserOfDevice("level-device");
		int before = server.State.Level(player);
		// This is exactly the XP missing to reach LevelXp[before], so the grant just crosses into
		// the next level.
		int toNext = server.State.LevelXp[before] - player.Xp;

		var xp = JsonConvert.DeserializeObject<ReceivedXp>(server.State.GrantXp(player, toNext).ToString());
		var level = new UserLevel();
		level.Update(xp);

		Assert.True(xp.LevelUp);
		Assert.Equal(toNext, xp.XpGranted);
		Assert.Equal(before + 1, level.Level);
		Assert.Equal(player.Xp, level.Xp);
		// A bare 0 in place of an XP object deserializes to null.
		Assert.Null(JsonConvert.DeserializeObject<ReceivedXp>("0"));
	}
}
