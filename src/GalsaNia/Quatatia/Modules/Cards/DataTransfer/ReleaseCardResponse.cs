/*
 * Result of releaseCard: the card, whether it succeeded, and the experience granted.
 */
namespace GalsaNia.Quatatia.Modules.Cards.DataTransfer
{
    using GalsaNia.Quatatia.User;

    public class ReleaseCardResponse
	{
        public ReleaseCardResponse()
		{
		}
		
		public VOCard Card { get; set; }

        public bool Success { get; set; }

        public ReceivedXp granted_xp { get; set; }
	}
}
