// Stand-in for the cross-promotion service (GET /crosspromo and /<lang>/crosspromo?mode=lang): the
// studio's other games and the welcome text, from data/crosspromo.json; images are CDN files
// (blank unless present), store links point at this server.
using System.Collections.Specialized;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServerStub
{
	public static class CrossPromoHandler
	{
		/// <summary>
		/// The games other than the asking one (pure_game), or with mode=lang the welcome text of
		/// the path's language (English when there is none).
		/// </summary>
		public static string Answer(GameServer server, string path, NameValueCollection query, string baseUrl)
		{
			var data = JObject.Parse(File.ReadAllText(Path.Combine(server.DataFolder, "crosspromo.json")));
			if (query["mode"] == "lang")
			{
				string lang = path.Trim('/').Split('/')[0];
				var welcome = data["welcome"][lang] ?? data["welcome"]["en"];
				return new JArray(new JObject { ["crosspromo_welcome"] = welcome }).ToString();
			}
			var games = data["games"].Cast<JObject>().Where(g => (string)g["id"] != query["pure_game"]).Select(g =>
			{
				var game = (JObject)g.DeepClone();
				game["images"] = new JArray(g["images"].Select(file => new JObject { ["link_img"] = baseUrl + "assets/crosspromo/" + file }));
				game["crosspromotion_currency"] = (string)g["crosspromotion_currency"] == "" ? "" : baseUrl + "assets/crosspromo/" + g["crosspromotion_currency"];
				game["link_url"] = baseUrl + "store/" + g["identifier"];
				return game;
			});
			return new JArray(games).ToString();
		}
	}
}
