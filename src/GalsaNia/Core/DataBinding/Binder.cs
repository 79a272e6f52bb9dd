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
		/// The view model on this object.
		/// </summary>
		public IViewModel GetViewModel()
		{
			return GetComponent<IViewModel>();
		}
	}
}
