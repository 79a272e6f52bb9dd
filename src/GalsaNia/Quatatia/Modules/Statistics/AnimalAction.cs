namespace GalsaNia.Quatatia.Modules.Statistics
{
	/// <summary>
	/// How often the player did an action (e.g. "released") with the animal card card_id.
	/// </summary>
	public class AnimalAction
	{
		public int card_id { get; set; }

		public string action { get; set; }

		public int count { get; set; }
	}
}
