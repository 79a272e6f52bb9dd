using GalsaNia.Quatatia.Modules.Cards;
using UnityEngine;

/// <summary>
/// The animal panel of a card view; it shows only for an animal card (the card view shows the
/// card's description otherwise).
/// </summary>
public class AnimalInfoComponent : MonoBehaviour
{
	#region Private Members

	private ICard _card;

	#endregion

	#region Public Members

	public ICard Card
	{
		get { return _card; }
		set
		{
			_card = value;
			gameObject.SetActive(_card != null && _card.type == CardType.Animal);
		}
	}

	#endregion
}
