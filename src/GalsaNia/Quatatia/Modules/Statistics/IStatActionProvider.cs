namespace GalsaNia.Quatatia.Modules.Statistics
{
	/// <summary>
	/// Counts the actions done per card (user."getAnimalActions", then UpdateStatActionMessage).
	/// </summary>
	public interface IStatActionProvider
	{
		int GetActionCount(int cardId, string action);
	}
}
