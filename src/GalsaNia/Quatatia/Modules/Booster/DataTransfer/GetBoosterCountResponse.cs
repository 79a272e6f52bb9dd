namespace GalsaNia.Quatatia.Modules.Booster.DataTransfer
{
	/// <summary>
	/// How many boosters the player has to open (Booster."getBoosterCount").
	/// </summary>
	public class GetBoosterCountResponse
	{
		public int Count { get; set; }
	}
}
