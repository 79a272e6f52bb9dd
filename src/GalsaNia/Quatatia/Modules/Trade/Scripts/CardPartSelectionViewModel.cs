using GalsaNia.Quatatia.Modules.Cards;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.Trade.Scripts
{
	/// <summary>
	/// One card part the player can ask for in a trade: its picture, and whether it is the selected one.
	/// </summary>
	public class CardPartSelectionViewModel : ViewModelBehavior
	{
		#region Public Members

		public CardImage Image;
		public UIToggle Toggle;

		private ICard _card;

		public ICard Card
		{
			get { return _card; }
			set
			{
				_card = value;
				if ( Image != null )
				{
					Image.Card = value;
				}
			}
		}

		public bool Selected
		{
			get { return Toggle != null && Toggle.value; }
			set
			{
				if ( Toggle != null )
				{
					Toggle.value = value;
				}
			}
		}

		#endregion
	}
}
