namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// Marks a module of an entity that stays where the park put it (it is not moved, flipped or
	/// stored by the player).
	/// </summary>
	public interface IStaticEntity
	{
	}
}
