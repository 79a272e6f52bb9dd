namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// Creates plain entities (sprite and position only) by template name.
	/// </summary>
	public interface IGameEntityFactory
	{
		GameEntity CreateEntity(string templatename);
	}
}
