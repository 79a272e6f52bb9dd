using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Alvario.Modules.CrossPromotion
{
	/// <summary>
	/// A game tile of the promo menu: a game tile with a banderole showing the reward (amount and
	/// currency image) for installing the promoted game.
	/// </summary>
	public class PromoContainer : GameContainer
	{
		public GameObject BanderoleTextGO;

		[SerializeField]
		protected RawImage banderoleImageCom;

		public RawImage BanderoleImageCom
		{
			get { return banderoleImageCom; }
		}

		public string BanderoleRewardAmountText
		{
			set { BanderoleTextGO.GetComponent<TextMeshProUGUI>().text = value; }
		}

		/// <summary>
		/// The promoted game's id on the promotion server.
		/// </summary>
		public int PureGameID { get; set; }

		public PromoMenu PromoMenu { get; set; }
	}
}
