using UnityEngine;

/// <summary>
/// A category of the shop's tabs: the sub tabs below it belong to MainTab, which must be on for
/// them to show.
/// </summary>
public class CategoryProvider : MonoBehaviour
{
	#region Editor Public Members

	public UIToggle MainTab;

	#endregion
}
