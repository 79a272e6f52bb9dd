using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The layout of a swipe list: its pages are the child objects holding a UITable, each with the
/// same item views. The pages are used in turn (data page i shows on page object i modulo their
/// number); a swipe moves to the next or the previous page of the bound content provider. A list
/// whose prefab has no page objects gets one of ItemsPerPage copies of ItemPrefab.
/// </summary>
public class SwipeListConfig : MonoBehaviour
{
	#region Editor Public Members

	public SwipeListPager Pager;

	/// <summary>
	/// The item view, copied into a page built at run time.
	/// </summary>
	public GameObject ItemPrefab;

	public int ItemsPerPage = 8;

	#endregion

	#region Private Members

	private ISwipeListContentProvider _provider;

	#endregion

	#region Public Members

	public ISwipeListContentProvider DataProvider
	{
		get { return _provider; }
	}

	/// <summary>
	/// The page objects, in order.
	/// </summary>
	public List<GameObject> Pages
	{
		get
		{
			var pages = new List<GameObject>();
			foreach (UITable table in GetComponentsInChildren<UITable>(true))
			{
				pages.Add(table.gameObject);
			}
			return pages;
		}
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Builds the one page object of a list that has none: ItemsPerPage copies of ItemPrefab, each
	/// with an item view of the given type.
	/// </summary>
	public void BuildPage(System.Type viewType)
	{
		if (Pages.Count > 0 || ItemPrefab == null)
		{
			return;
		}
		ItemPrefab.SetActive(false);
		var page = new GameObject("Page");
		page.transform.parent = transform;
		page.AddComponent<UITable>();
		for (int i = 0; i < ItemsPerPage; i++)
		{
			var item = (GameObject)Instantiate(ItemPrefab, page.transform);
			item.name = ItemPrefab.name + i;
			item.SetActive(true);
			item.GetComponent(viewType);
		}
	}

	/// <summary>
	/// Binds the provider and shows its current page.
	/// </summary>
	public void UpdateDataProvider(ISwipeListContentProvider provider)
	{
		_provider = provider;
		Refresh();
	}

	public void ClearDataProvider()
	{
		_provider = null;
	}

	/// <summary>
	/// The page object that shows the current page, or null when the list has no pages.
	/// </summary>
	public GameObject GetCurrentVisiblePage()
	{
		List<GameObject> pages = Pages;
		if (pages.Count == 0)
		{
			return null;
		}
		int index = _provider == null ? 0 : _provider.CurrentPageIndex;
		return pages[index % pages.Count];
	}

	/// <summary>
	/// Swipe to the left.
	/// </summary>
	public void OnNextPage()
	{
		if (_provider != null && _provider.CurrentPageIndex + 1 < _provider.PageCount)
		{
			_provider.JumpToPage(_provider.CurrentPageIndex + 1);
		}
	}

	/// <summary>
	/// Swipe to the right.
	/// </summary>
	public void OnPreviousPage()
	{
		if (_provider != null && _provider.CurrentPageIndex > 0)
		{
			_provider.JumpToPage(_provider.CurrentPageIndex - 1);
		}
	}

	/// <summary>
	/// Fills the current page object and updates the pager. The other page objects stay as they
	/// are (the neighbours show at the edges while swiping).
	/// </summary>
	public void Refresh()
	{
		if (_provider == null)
		{
			return;
		}
		_provider.Refresh();
		if (Pager != null)
		{
			Pager.SetPage(_provider.CurrentPageIndex, _provider.PageCount);
		}
	}

	#endregion
}
