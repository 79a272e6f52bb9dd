namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// Life state of an entity: factories mark it ACTIVE once all its modules are added.
	/// </summary>
	public enum GameEntityState
	{
		INACTIVE,
		ACTIVE
	}
}
