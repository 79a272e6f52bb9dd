using UnityEngine;

/// <summary>
/// Shows on which page of a swipe list the player is, as a text ("2/5") or as dots.
/// </summary>
public class SwipeListPager : MonoBehaviour
{
	#region Editor Public Members

	public UILabel PageLabel;

	#endregion

	#region Public Methods

	/// <summary>
	/// page counts from 0; the label counts from 1.
	/// </summary>
	public void SetPage(int page, int pageCount)
	{
		if (PageLabel != null)
		{
			PageLabel.text = (page + 1) + "/" + pageCount;
		}
	}

	#endregion
}
