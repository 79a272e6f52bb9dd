/*
 * Result of sellCard: the affected card and whether it succeeded.
 */
namespace GalsaNia.Quatatia.Modules.Cards.DataTransfer
{
    using GalsaNia.Quatatia.User;

    public class SellCardResponse
	{
        public SellCardResponse()
		{
		}
        
		public VOCard Card { get; set; }

        public bool Success { get; set; }
	}
}
