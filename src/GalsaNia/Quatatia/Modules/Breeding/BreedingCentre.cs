namespace GalsaNia.Quatatia.Modules.Breeding
{
	/// <summary>
	/// The breeding centre of a slot; its upgrades add to the breeding probability (in percent).
	/// </summary>
	public class BreedingCentre
	{
		public float BonusCurrentUpgrades { get; set; }
	}
}
