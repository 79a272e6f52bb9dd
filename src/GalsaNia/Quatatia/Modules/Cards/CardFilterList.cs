using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// A row of filter tabs (CardConfigurationComponent with a toggle each).
	/// </summary>
	public class CardFilterList : MonoBehaviour
	{
		/// <summary>
		/// Switches on the tab whose filter has the given kinds and category.
		/// </summary>
		public void ActivateFilterButton(ICardFilter filter)
		{
			foreach (var tab in GetComponentsInChildren<CardConfigurationComponent>(true))
			{
				var tabFilter = tab.Filter;
				if (tabFilter.CardType == filter.CardType && tabFilter.CardCategory == filter.CardCategory)
				{
					var toggle = tab.GetComponent<UIToggle>();
					if (toggle != null)
					{
						toggle.value = true;
					}
					return;
				}
			}
		}
	}
}
