namespace GalsaNia.Quatatia.Park
{
	/// <summary>
	/// Holds the game object definitions (footprint, influence, components) of one object kind.
	/// </summary>
	public interface IGameObjectDefinitionRepository
	{
		void ConditionallyAddGameObjectDefinition(string id, GameObjectDefinition def);

		GameObjectDefinition GetGameObjectDefinition(string id);
	}
}
