using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Cards
{
	/// <summary>
	/// Shows the picture of a card ("&lt;name&gt;_card", see CardUtils).
	/// </summary>
	public class CardImage : MonoBehaviour
	{
		public UI2DSprite Image;

		/// <summary>
		/// Size of a picture set by ImageName relative to its pixel size; read when the name is
		/// set, so changing it later leaves the shown picture as it is.
		/// </summary>
		public float SpriteScaleX = 1f;

		public float SpriteScaleY = 1f;

		private ICard _card;

		private string _imageName;

		/// <summary>
		/// Shows the picture of that name (not a card's) at its pixel size times SpriteScaleX/Y;
		/// an empty name, or one not loaded, shows nothing.
		/// </summary>
		public string ImageName
		{
			get { return _imageName; }
			set
			{
				_imageName = value;
				if (Image != null)
				{
					var frame = string.IsNullOrEmpty(value) ? null : CardUtils.GetImageSpriteByName(value);
					Image.sprite2D = frame != null ? frame.Sprite : null;
					if (Image.sprite2D != null)
					{
						Image.MakePixelPerfect();
						Image.SetDimensions(Mathf.RoundToInt(Image.width * SpriteScaleX), Mathf.RoundToInt(Image.height * SpriteScaleY));
					}
				}
			}
		}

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
