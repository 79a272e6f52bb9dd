using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UI
{
	/// <summary>
	/// Shows a list of data one page at a time in the item views of a PagedListConfig: UpdateDelegate
	/// fills an item view with its entry, ResetDelegate clears one that has none.
	/// </summary>
	public class PagedListProvider<TData, TComponent> where TComponent : Component
	{
		#region Private Members

		private readonly PagedListConfig _config;
		private List<TData> _data = new List<TData>();
		private int _page;

		#endregion

		#region Public Members

		public Action<TComponent, TData> UpdateDelegate;
		public Action<TComponent> ResetDelegate;

		#endregion

		#region Constructor

		public PagedListProvider(PagedListConfig config)
		{
			_config = config;
			_config.PageStep += step => ShowPage(_page + step);
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Takes the data and shows the page shown before, or the last page if there are fewer now.
		/// </summary>
		public void UpdateData(IEnumerable<TData> data)
		{
			_data = data == null ? new List<TData>() : data.ToList();
			ShowPage(_page);
		}

		#endregion

		#region Private Methods

		private void ShowPage(int page)
		{
			TComponent[] views = _config.GetComponentsInChildren<TComponent>(true);
			int size = Math.Max(1, views.Length);
			int pageCount = Math.Max(1, (_data.Count + size - 1) / size);
			_page = Mathf.Clamp(page, 0, pageCount - 1);

			for (int i = 0; i < views.Length; i++)
			{
				int index = _page * size + i;
				if (index < _data.Count)
				{
					UpdateDelegate(views[i], _data[index]);
				}
				else
				{
					ResetDelegate(views[i]);
				}
			}

			if (_config.PageLabel != null)
			{
				_config.PageLabel.text = (_page + 1) + "/" + pageCount;
			}
		}

		#endregion
	}
}
