namespace GalsaNia.Quatatia.Input.ContextMenu
{
	/// <summary>
	/// Whether an entity may be removed and, if not, the localization key of the reason shown
	/// as a scrolling message. Empty allows the removal.
	/// </summary>
	public class EntityRemovalCancelResult
	{
		#region Static

		public static readonly EntityRemovalCancelResult Empty = new EntityRemovalCancelResult();

		#endregion


		#region Properties

		public virtual bool CanEntityBeRemoved
		{
			get { return true; }
		}

		public virtual string ReasonDisplay
		{
			get { return null; }
		}

		#endregion
	}
}
