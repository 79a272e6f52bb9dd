using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// Shows the picture of a card ("&lt;name&gt;_card", see CardUtils).
	/// </summary>
	public class CardImage : MonoBehaviour
	{
		public UI2DSprite Image;

		private ICard _card;

		public ICard Card
		{
			get { return _card; }
			set
			{
				_card = value;
				if (Image != null)
				{
					var frame = CardUtils.GetCardImageSprite(value);
					Image.sprite2D = frame != null ? frame.Sprite : null;
				}
			}
		}
	}
}
