using UnityEngine;

namespace GalsaNia.Core.DataBinding
{
	/// <summary>
	/// Sits on a clickable list entry and hands out the view model of that entry, so a click
	/// handler that only gets the GameObject finds the data behind it.
	/// </summary>
	public class Binder : MonoBehaviour
	{
		/// <summary>
		/// The view model of the entry: on this object, or on the entry that holds it (a button of
		/// the entry).
		/// </summary>
		public IViewModel GetViewModel()
		{
			return GetComponentInParent<IViewModel>();
		}
	}
}
