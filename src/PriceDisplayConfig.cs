using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Payment;
using UnityEngine;

/// <summary>
/// The price shown in a popup: the amount, and the coin or gem icon of its currency. A popup
/// without a price (null) hides it.
/// </summary>
public class PriceDisplayConfig : MonoBehaviour
{
	#region Public Members

	public UILabel Value;
	public GameObject IconDefault;
	public GameObject IconPremium;

	public IPrice Price
	{
		set
		{
			gameObject.SetActive( value != null );
			if ( value == null )
			{
				return;
			}
			if ( Value != null )
			{
				Value.text = StringUtils.FormatNumber( value.Price );
			}
			if ( IconDefault != null )
			{
				IconDefault.SetActive( value.Currency == Currency.Default );
			}
			if ( IconPremium != null )
			{
				IconPremium.SetActive( value.Currency != Currency.Default );
			}
		}
	}

	#endregion
}
