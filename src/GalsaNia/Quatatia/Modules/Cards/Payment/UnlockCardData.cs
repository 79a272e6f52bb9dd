namespace GalsaNia.Quatatia.Modules.Cards.Payment
{
	/// <summary>
	/// The "Data" of an unlockCard answer.
	/// </summary>
	public class UnlockCardData
	{
		public VOCard Card { get; set; }
	}
}
