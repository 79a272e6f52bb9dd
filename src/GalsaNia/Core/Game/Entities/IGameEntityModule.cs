namespace GalsaNia.Core.Game.Entities
{
	/// <summary>
	/// A module that knows its entity; GameEntity.AddModule sets Owner.
	/// </summary>
	public interface IGameEntityModule
	{
		GameEntity Owner { get; set; }
	}
}
