using GalsaNia.Quatatia.Modules.Windows;

namespace GalsaNia.Quatatia.Modules.Breeding.Scripts
{
	/// <summary>
	/// The breeding window that an animal's context menu opens for its enclosure. Its layout lives
	/// in its prefab.
	/// </summary>
	public class BreedingWindow : BaseWindow, IWindowActionProvider
	{
		#region Public Members

		/// <summary>
		/// The action of the last opening.
		/// </summary>
		public BreedingWindowAction Action { get; private set; }

		#endregion

		#region Public Methods

		public void SetWindowAction(BaseWindowAction action)
		{
			Action = action as BreedingWindowAction;
		}

		#endregion
	}
}
