using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// A rarity filter button: the rarity it shows (All for every rarity), set in the scene.
	/// </summary>
	public class CardRarityFilterComponent : MonoBehaviour
	{
		public CardRarity CardRarity;
	}
}
