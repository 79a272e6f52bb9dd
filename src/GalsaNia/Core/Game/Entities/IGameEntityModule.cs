namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// Marks a module of a game entity. A module with a public GameEntity Owner property gets the
	/// entity it is added to as its Owner (GameEntity.AddModule).
	/// </summary>
	public interface IGameEntityModule
	{
	}
}
