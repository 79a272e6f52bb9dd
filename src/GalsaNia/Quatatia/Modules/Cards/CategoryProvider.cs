using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// A group of filter tabs in the shop: the main tab that opens the group, set in the scene.
	/// </summary>
	public class CategoryProvider : MonoBehaviour
	{
		public UIToggle MainTab;
	}
}
