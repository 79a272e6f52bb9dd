/*
 * JSON-mapped settings for one shop package. The constructor starts Cards as an empty list, so
 * count checks work when no cards are set.
 */
using System.Collections.Generic;

using Newtonsoft.Json;

[System.Serializable]
[JsonObject]
public class VOPaymentConfig
{
    public VOPaymentConfig()
    {
        this.Cards = new List<int>();
    }
    
    public string Identifier { get; set; }

    public int Coins { get; set; }

    public int Bonus { get; set; }

    public bool IsBestPrice { get; set; }

    public List<int> Cards { get; set; }

    public bool IsProductPackage { get; set; }
}
