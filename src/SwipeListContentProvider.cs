using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// Splits a list of data into pages of a swipe list and keeps one view per visible item: the
/// update delegate fills a view with its item, the reset delegate clears a view left without one.
/// </summary>
public class SwipeListContentProvider<TView, TData> where TView : Component
{
	#region Private Members

	private readonly SwipeListConfig _config;
	private readonly List<TView> _views = new List<TView>();
	private List<TData> _data = new List<TData>();

	#endregion


	#region Public Members

	public Action<TView, TData, int> UpdateDelegate;
	public Action<TView, int> ResetDelegate;

	public event EventHandler OnSubsetChanged;

	public int CurrentPageIndex { get; private set; }

	public SwipeListContentProvider( SwipeListConfig config )
	{
		_config = config;
	}

	public void UpdateData( IEnumerable<TData> data, int page = 0 )
	{
		_data = data == null ? new List<TData>() : data.ToList();
		CurrentPageIndex = page;
	}

	public IEnumerable<TData> GetSubset( int page )
	{
		int size = Math.Max( 1, _config.ItemsPerPage );
		return _data.Skip( page * size ).Take( size );
	}

	public IEnumerable<TView> GetComponentsForCurrentPage()
	{
		return _views.Where( each => each.gameObject.activeSelf );
	}

	/// <summary>
	/// Fills one view per item of the current page (making views as needed) and resets and hides the rest.
	/// </summary>
	public void ShowCurrentPage()
	{
		List<TData> page = GetSubset( CurrentPageIndex ).ToList();
		while ( _views.Count < page.Count )
		{
			GameObject item = NGUITools.AddChild( _config.Content != null ? _config.Content : _config.gameObject, _config.ItemPrefab );
			_views.Add( item.GetComponent<TView>() );
		}
		for ( int i = 0; i < _views.Count; i++ )
		{
			if ( i < page.Count )
			{
				_views[i].gameObject.SetActive( true );
				if ( UpdateDelegate != null )
				{
					UpdateDelegate( _views[i], page[i], i );
				}
			}
			else
			{
				if ( ResetDelegate != null )
				{
					ResetDelegate( _views[i], i );
				}
				_views[i].gameObject.SetActive( false );
			}
		}
		if ( OnSubsetChanged != null )
		{
			OnSubsetChanged( this, EventArgs.Empty );
		}
	}

	#endregion
}
