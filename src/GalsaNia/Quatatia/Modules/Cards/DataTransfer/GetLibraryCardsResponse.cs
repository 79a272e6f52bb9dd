/*
 * Result of getLibraryCards: the user's library entries and the unlocked card ids read from
 * "unlocked_cards".
 */
namespace GalsaNia.Quatatia.Modules.Cards.DataTransfer
{
    using Newtonsoft.Json;
    using System.Collections.Generic;

    public class GetLibraryCardsResponse
	{
        public GetLibraryCardsResponse()
		{
		}
		
		public List<UserHasCardData> Library { get; set; }

        [JsonProperty("unlocked_cards")]
        public List<int> UnlockedCards { get; set; }
	}
}
