using UnityEngine;

/// <summary>
/// The scene side of a swipe list: the item prefab, the object the items are put under, and how
/// many items one page shows. A content provider fills it with the items of its current page.
/// </summary>
public class SwipeListConfig : MonoBehaviour
{
	#region Public Members

	public GameObject ItemPrefab;
	public GameObject Content;
	public int ItemsPerPage = 6;

	/// <summary>
	/// Shows the provider's current page in this list.
	/// </summary>
	public void UpdateDataProvider<TView, TData>( SwipeListContentProvider<TView, TData> provider ) where TView : Component
	{
		provider.ShowCurrentPage();
	}

	#endregion
}
