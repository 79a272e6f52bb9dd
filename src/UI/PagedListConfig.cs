using UnityEngine;

namespace UI
{
	/// <summary>
	/// The scene side of a paged list: the item prefab, the object the items are put under, and
	/// how many items one page shows.
	/// </summary>
	public class PagedListConfig : MonoBehaviour
	{
		#region Public Members

		public GameObject ItemPrefab;
		public GameObject Content;
		public int ItemsPerPage = 6;

		#endregion
	}
}
