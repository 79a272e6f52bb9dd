using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Pages a list of data through the item views of a SwipeListConfig. A page holds as many entries
/// as one page object has item views; UpdateDelegate fills an item view with its entry and
/// ResetDelegate clears an item view that has none, which is not shown. OnSubsetChanged fires
/// when the current page or the data changes.
/// </summary>
public class SwipeListContentProvider<TComponent, TData> : ISwipeListContentProvider where TComponent : Component
{
	#region Private Members

	private readonly SwipeListConfig _config;
	private List<TData> _data = new List<TData>();
	private int _currentPage;

	#endregion

	#region Public Members

	public Action<TComponent, TData, int> UpdateDelegate;
	public Action<TComponent, int> ResetDelegate;

	public event EventHandler OnSubsetChanged;

	public int CurrentPageIndex
	{
		get { return _currentPage; }
	}

	/// <summary>
	/// Entries on one page: the item views of a page object; all entries when the list has none.
	/// </summary>
	public int PageSize
	{
		get
		{
			List<GameObject> pages = _config.Pages;
			int size = pages.Count == 0 ? 0 : pages[0].GetComponentsInChildren<TComponent>(true).Length;
			return size > 0 ? size : Math.Max(1, _data.Count);
		}
	}

	public int PageCount
	{
		get { return Math.Max(1, (_data.Count + PageSize - 1) / PageSize); }
	}

	#endregion

	#region Constructor

	public SwipeListContentProvider(SwipeListConfig config)
	{
		_config = config;
		_config.BuildPage(typeof(TComponent));
	}

	#endregion

	#region Public Methods

	/// <summary>
	/// Takes the data and goes to the given page (kept within the pages there are); the subset has changed.
	/// </summary>
	public void UpdateData(IEnumerable<TData> data, int startPage = 0)
	{
		_data = data == null ? new List<TData>() : data.ToList();
		_currentPage = Mathf.Clamp(startPage, 0, PageCount - 1);
		if (_config.DataProvider == this)
		{
			_config.Refresh();
		}
		if (OnSubsetChanged != null)
		{
			OnSubsetChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Clears every item view and drops the data.
	/// </summary>
	public void ClearContent()
	{
		_data.Clear();
		_currentPage = 0;
		foreach (TComponent component in GetComponents())
		{
			if (ResetDelegate != null)
			{
				ResetDelegate(component, 0);
			}
		}
	}

	/// <summary>
	/// The entries of the given page.
	/// </summary>
	public IEnumerable<TData> GetSubset(int page)
	{
		return _data.Skip(page * PageSize).Take(PageSize);
	}

	/// <summary>
	/// The item views of all page objects.
	/// </summary>
	public List<TComponent> GetComponents()
	{
		return _config.GetComponentsInChildren<TComponent>(true).ToList();
	}

	public IEnumerable<TComponent> GetComponentsForCurrentPage()
	{
		GameObject page = _config.GetCurrentVisiblePage();
		return page == null ? new TComponent[0] : page.GetComponentsInChildren<TComponent>(true);
	}

	public void JumpToPage(int page)
	{
		page = Mathf.Clamp(page, 0, PageCount - 1);
		bool changed = page != _currentPage;
		_currentPage = page;
		_config.Refresh();
		if (changed && OnSubsetChanged != null)
		{
			OnSubsetChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// Goes to the page of the first entry that matches and returns that entry (default when none
	/// matches, the page then stays).
	/// </summary>
	public TData JumpToItem(Func<TData, bool> match)
	{
		int index = _data.FindIndex(each => match(each));
		if (index < 0)
		{
			return default(TData);
		}
		JumpToPage(index / PageSize);
		return _data[index];
	}

	/// <summary>
	/// Lays out the tables of all page objects again.
	/// </summary>
	public void RepositionTables()
	{
		foreach (UITable table in _config.GetComponentsInChildren<UITable>(true))
		{
			table.Reposition();
		}
	}

	/// <summary>
	/// Fills the item views of the current page and hides those without an entry; index is the
	/// entry's index in the whole data.
	/// </summary>
	public void Refresh()
	{
		int index = _currentPage * PageSize;
		foreach (TComponent component in GetComponentsForCurrentPage())
		{
			component.gameObject.SetActive(index < _data.Count);
			if (index < _data.Count)
			{
				if (UpdateDelegate != null)
				{
					UpdateDelegate(component, _data[index], index);
				}
			}
			else if (ResetDelegate != null)
			{
				ResetDelegate(component, index);
			}
			index++;
		}
	}

	#endregion
}
