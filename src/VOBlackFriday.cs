/*
 * Describes a sale as read from JSON: its type, the amount spent, deltas in seconds (start, end,
 * payout), and payback tiers sorted by amount when they are assigned. CurrentPayback picks the
 * tier for the current amount. The URL properties and the colour key are all built from Type.
 */
using System.Collections.Generic;
using System.Collections;
using System;
using GalsaNia.Core.Service;
using GalsaNia.Quatatia.Helper;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;
using UnityEngine;

[Serializable, JsonObject]
public class VOBlackFriday
{
    [JsonProperty("type")]
    public string Type { get; set; }

    [JsonProperty("amount")]
    public int Amount { get; set; }

    [JsonProperty("endDeltaTime")]
    public int EndDeltaTime { get; set; }

    [JsonProperty("endPayDeltaTime")]
    public int EndPayDeltaTime { get; set; }
    
    [JsonProperty("isActive")]
    public bool IsActive { get; set; }

    public string UpperLeftImageUrl
    {
        get { return Bootstrap.CdnUrl + "images/sale/" + Type + "/upperleft.png"; }
    }
    
    public string LowerLeftImageUrl
    {
        get { return Bootstrap.CdnUrl + "images/sale/" + Type + "/lowerleft.png"; }
    }
    
    public string LowerRightImageUrl
    {
        get { return Bootstrap.CdnUrl + "images/sale/" + Type + "/lowerright.png"; }
    }
    
    public string UpperBackgroundImageUrl
    {
        get { return Bootstrap.CdnUrl + "images/sale/" + Type + "/upperbackground.png"; }
    }
    
    public string LowerBackgroundImageUrl
    {
        get { return Bootstrap.CdnUrl + "images/sale/" + Type + "/lowerbackground.png"; }
    }
    
    public string ButtonBackgroundImageUrl
    {
        get { return Bootstrap.CdnUrl + "images/sale/" + Type + "/buttonbackground.png"; }
    }

    /// <summary>
    /// Localization key for the sale's colour, built from the sale type.
    /// </summary>
    public string ColorLocaIdentifier
    {
        get { return "sale_" + Type + "_progress_color"; }
    }

    public class PaybackEntry
    {
        public int Amount { get; set; }
        public int Payback { get; set; }
    }

    private List<PaybackEntry> payback;

    [JsonProperty("payback")]
    public List<PaybackEntry> Payback
    {
        get { return payback; }
        set
        {
            payback = value;
            // Sorts the list in place by ascending Amount, which CurrentPayback needs.
            payback.Sort(new PaybackComparer());
        }
    }

    public bool HasStarted
    {
        // True only after the start delta is gone and while the end delta is positive.
        get { return StartDeltaTime <= 0 && EndDeltaTime > 0; }
    }

    public float CurrentPayback()
    {
        // Returns the tier just below the first one whose Amount is higher. With tiers (0,5),
        // (1000,10), (5000,15) and Amount 1200, the 5000 tier stops the loop and 10 is returned.
        // An amount below every tier gets the first tier, an amount at or above the last gets the
        // last, and an empty list makes the final indexer throw.
        for (int i = 0; i < payback.Count; i++)
        {
            if (payback[i].Amount > Amount)
            {
                return i > 0 ? payback[i - 1].Payback : payback[i].Payback;
            }
        }

        return payback[payback.Count - 1].Payback;
    }

    public VOBlackFriday()
    {
    }

    [JsonProperty("startDeltaTime")]
    public int StartDeltaTime { get; set; }
    
    [JsonProperty("startPayDeltaTime")]
    public int StartPayDeltaTime { get; set; }

    private class PaybackComparer : IComparer<PaybackEntry>
    {
        public int Compare(PaybackEntry x, PaybackEntry y)
        {
            // Nulls sort before any entry; entries with equal Amount compare as equal.
            if (x == null)
            {
                if (y == null)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                if (y == null)
                {
                    return 1;
                }
                
                if (x.Amount < y.Amount)
                {
                    return -1;
                }
                else if (x.Amount == y.Amount)
                {
                    return 0;
                }
                else
                {
                    return 1;
                }
            }
        }
    }
}
