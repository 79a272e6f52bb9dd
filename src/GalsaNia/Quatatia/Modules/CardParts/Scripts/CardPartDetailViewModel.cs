using GalsaNia.Quatatia.Modules.Cards;
using UnityEngine;

namespace GalsaNia.Quatatia.Modules.CardParts.Scripts
{
	/// <summary>
	/// One card part in a list (parts overview, trade): its picture, and whether it is the selected one.
	/// </summary>
	public class CardPartDetailViewModel : ViewModelBehavior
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
