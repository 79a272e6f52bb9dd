/// <summary>
/// What a SwipeListConfig asks of the content provider bound to it: the pages of its data and
/// filling the visible page's item views.
/// </summary>
public interface ISwipeListContentProvider
{
	int CurrentPageIndex { get; }

	int PageCount { get; }

	void JumpToPage(int page);

	/// <summary>
	/// Fills the item views of the visible page from the data.
	/// </summary>
	void Refresh();
}
