namespace GalsaNia.Quatatia.Input.ContextMenu
{
	/// <summary>
	/// A module that can forbid the removal of its entity, with a reason.
	/// </summary>
	public interface ICanCancelEntityRemoval
	{
		EntityRemovalCancelResult GetCancelResult();
	}
}
