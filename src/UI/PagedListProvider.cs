using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Shows a list of data as one page of views: new data fills one view per item of the page
	/// (views are made as needed) through the update delegate and resets and hides the views left over.
	/// </summary>
	public class PagedListProvider<TData, TView> where TView : Component
	{
		#region Private Members

		private readonly PagedListConfig _config;
		private readonly List<TView> _views = new List<TView>();

		#endregion


		#region Public Members

		public Action<TView, TData> UpdateDelegate;
		public Action<TView> ResetDelegate;

		public PagedListProvider( PagedListConfig config )
		{
			_config = config;
		}

		public void UpdateData( IEnumerable<TData> data )
		{
			List<TData> page = ( data ?? Enumerable.Empty<TData>() ).Take( Math.Max( 1, _config.ItemsPerPage ) ).ToList();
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
						UpdateDelegate( _views[i], page[i] );
					}
				}
				else
				{
					if ( ResetDelegate != null )
					{
						ResetDelegate( _views[i] );
					}
					_views[i].gameObject.SetActive( false );
				}
			}
		}

		#endregion
	}
}
