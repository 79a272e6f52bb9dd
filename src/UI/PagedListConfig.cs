using System;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// The layout of a paged list: the item views below it show one page of entries; the next and
	/// previous buttons page through them and the label shows the page ("2/5").
	/// </summary>
	public class PagedListConfig : MonoBehaviour
	{
		#region Editor Public Members

		public UILabel PageLabel;

		#endregion

		#region Public Members

		/// <summary>
		/// Raised with +1 or -1 by the page buttons; the bound provider pages.
		/// </summary>
		public event Action<int> PageStep;

		#endregion

		#region Public Methods

		public void OnNextPage()
		{
			if (PageStep != null)
			{
				PageStep(1);
			}
		}

		public void OnPreviousPage()
		{
			if (PageStep != null)
			{
				PageStep(-1);
			}
		}

		#endregion
	}
}
