using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cards.Scripts
{
	/// <summary>
	/// The part of a card tile that is dragged out of the card bar. Reset puts it back where it
	/// sat in the tile when the tile gets another card.
	/// </summary>
	public class CardBarDragItem : MonoBehaviour
	{
		#region Private Members

		private Vector3 _startPosition;

		#endregion


		#region Unity

		private void Awake()
		{
			_startPosition = transform.localPosition;
		}

		#endregion


		#region Public Members

		public void Reset()
		{
			transform.localPosition = _startPosition;
			gameObject.SetActive(true);
		}

		#endregion
	}
}
