/*
 * Shows one payback tier as a row: its percentage with a "%" sign and its amount as text.
 */
using UnityEngine;

public class SalesPaybackEntry : MonoBehaviour
{
    public UILabel AmountLabel;
    public UILabel PaybackLabel;

    public VOBlackFriday.PaybackEntry Payback
    {
        set
        { 
            PaybackLabel.text = value.Payback + "%";
            AmountLabel.text = value.Amount.ToString();
        }
    }
}
