using System.Linq;
using GalsaNia.Quatatia.Modules.Trade;
using GalsaNia.Quatatia.Park;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Xunit;

public class TradeTests
{
	private class Part : ITradable
	{
		public int Id { get; set; }
	}

	[Fact]
	public void SlotHoldingAnOfferParsesToTheOfferIdThatCancelTakes()
	{
		var server = new GameServerStub.GameServer(0);
		var me = server.State.UserOfDevice("trade-test");
		server.Invoke("Payment", "insertTradeOffer", me, 301, 101, "trade_slot_1", false, -1, false);
		var settings = new JsonSerializerSettings { Converters = { new DeltaTimeConverter() } };

		var data = server.Invoke("trade", "getTradeSlots", me).First(s => s["offer_card"] != null);
		var slot = JsonConvert.DeserializeObject<VOTradeSlot<Part>>(data.ToString(), settings);
		var offer = JsonConvert.DeserializeObject<VOTradeOffer<Part>>(data.ToString(), settings);

		Assert.Equal("trade_slot_1", slot.Identifier);
		Assert.Equal("new", offer.State);
		int before = server.State.CountOf(me, 301);
		server.Invoke("trade", "cancelOffer", me, offer.Id);
		Assert.Equal(before + 1, server.State.CountOf(me, 301));
	}
}
