/*
 * Checks the game server's rules by calling its methods directly and once over HTTP. Each test
 * gets a fresh server and a player whose session is already open, because xUnit builds a new
 * instance of the class for every test. The direct tests compare results against the server's own
 * state (CountOf, Money) or against earlier getStartData answers. The HTTP test starts the
 * listener itself and always stops it.
 */
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net.Http;
using System.Text;
using GameServerStub;
using Newtonsoft.Json.Linq;
using Xunit;

/// <summary>Rules of the stand-in server that the game's jobs rest on.</summary>
public class ServerTests
{
	/// <summary>
	/// The HTTP test builds its URL from Port, so the port passed here is never used as a literal
	/// address.
	/// </summary>
	private readonly GameServer _server = new GameServer(0);
	private readonly User _player;

	/// <summary>
	/// Runs before every test, so balances and card counts start fresh each time.
	/// </summary>
	public ServerTests()
	{
		_player = _server.State.UserOfDevice("test-device");
		// The session is opened here, before any Call, and every call runs as this player.
		_server.State.OpenSession(_player);
	}

	/// <summary>
	/// Goes through Invoke directly, with no HTTP or compression in between.
	/// </summary>
	private JToken Call(string source, string method, params object[] args) => _server.Invoke(source, method, _player, args);

	[Fact]
	public void PurchaseShortOfBalanceIsRefusedAndChangesNothing()
	{
		// The start data is saved so that the refused purchase can be shown to leave the balance
		// and library unchanged.
		var before = (JObject)Call("user", "getStartData");
		var refused = Call("Payment", "buyCard", 101, 1000);
		Assert.Equal("Failed", (string)refused["Result"]);
		Assert.Equal("Balance", (string)refused["error_reason"]);
		var after = (JObject)Call("user", "getStartData");
		Assert.True(JToken.DeepEquals(before["User_getBalance"], after["User_getBalance"]));
		Assert.True(JToken.DeepEquals(before["Shop_getLibraryCards"], after["Shop_getLibraryCards"]));

		// The same card with the other argument succeeds; the balance check below expects it to
		// cost 1000.
		var bought = Call("Payment", "buyCard", 101, 2);
		Assert.Equal("Success", (string)bought["Result"]);
		var library = Call("Shop", "getLibraryCards")["Library"].First(c => (int)c["id"] == 101);
		// The library that the client sees must agree with the server's own count for card 101.
		Assert.Equal(_server.State.CountOf(_player, 101), (int)library["count"]);
		Assert.Equal((int)before["User_getBalance"]["balance"] - 1000, (int)Call("user", "getBalance")["balance"]);
	}

	[Fact]
	public void SoldCardLeavesTheLibraryAndPays()
	{
		// Both values are read before the sale; one card 102 sold must lower the count by 1 and
		// raise the money by 150.
		int count = _server.State.CountOf(_player, 102), money = _player.Money;
		var sold = Call("Shop", "sellCard", 102, 1);
		Assert.True((bool)sold["Success"]);
		var start = Call("user", "getStartData");
		Assert.Equal(count - 1, (int)start["Shop_getLibraryCards"]["Library"].First(c => (int)c["id"] == 102)["count"]);
		Assert.Equal(money + 150, (int)start["User_getBalance"]["balance"]);
	}

	[Fact]
	public void BatchCreateGivesAnIdThatTheParkKeeps()
	{
		// A batch with a single createDecoration action, so the answer's batch array must have
		// exactly one entry.
		var batch = new JArray(new JObject { ["action"] = "createDecoration", ["prototype_id"] = 2, ["cell_x"] = 70, ["cell_y"] = 71, ["flipped"] = false });
		// The batch name "main" must come back as batch_id.
		var answer = Call("park", "executeBatch", batch, 0, "main");
		Assert.Equal("main", (string)answer["batch_id"]);
		var result = answer["batch"].Single();
		Assert.True((bool)result["success"]);
		int id = (int)result["data"]["id"];
		// An id of 0 would mean the server assigned none.
		Assert.NotEqual(0, id);
		var park = Call("park", "getCompleteParkOfUser", _player.Id);
		Assert.Contains(park["decorations"], d => (int)d["id"] == id && (int)d["cell_x"] == 70);
	}

	[Fact]
	public void GzipRequestOverHttpIsAnsweredWithSessionCookieAndEchoedId()
	{
		_server.Start();
		try
		{
			var body = new MemoryStream();
			// leaveOpen is true so the MemoryStream can still be read after the GZipStream is
			// disposed, and disposing writes the gzip trailer.
			using (var gz = new GZipStream(body, CompressionMode.Compress, true))
				gz.Write(Encoding.UTF8.GetBytes("{\"source\":\"user\",\"method\":\"loginAction\",\"params\":[\"dev-http\",\"English\",{}],\"id\":5,\"resend\":false}"));
			using var http = new HttpClient();
			var response = http.PostAsync("http://127.0.0.1:" + _server.Port + "/jsonrpc.php", new ByteArrayContent(body.ToArray())).Result;
			Assert.Contains(response.Headers.GetValues("Set-Cookie"), c => c.StartsWith("PHPSESSID=") && c.Contains("path=/"));
			var json = JObject.Parse(response.Content.ReadAsStringAsync().Result);
			// The request sent id 5 as a number; the answer must return it as the string "5".
			Assert.Equal(JTokenType.String, json["id"].Type);
			Assert.Equal("5", (string)json["id"]);
			Assert.Equal(1, (int)json["result"]);
		}
		finally
		{
			// Runs even when an assertion throws, so the listener is always released.
			_server.Stop();
		}
	}
}
