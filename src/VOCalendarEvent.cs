/*
 * JSON model of a calendar event and its entries. FromDelta and ToDelta are anchored to the
 * realtime clock so they count down. Text colors come from localization keys built from Name and
 * fall back to opaque black.
 */
using System.Collections.Generic;
using GalsaNia.Quatatia.Services;
using Newtonsoft.Json;
using UnityEngine;

[JsonObject, System.Serializable]
public class VOCalendarEvent
{
    float fromDelta;
    float toDelta;

    public List<VOCalendarEntry> Entries { get; set; }

    [JsonProperty("from_delta")]
    public float FromDelta
    {
        get { return fromDelta - Time.realtimeSinceStartup; }
        set { fromDelta = value + Time.realtimeSinceStartup; }
    }

    public int Id { get; set; }
    public string Name { get; set; }
    public string Skin { get; set; }

    [JsonProperty("to_delta")]
    public float ToDelta
    {
        get { return toDelta - Time.realtimeSinceStartup; }
        set { toDelta = value + Time.realtimeSinceStartup; }
    }

    public string NormalTextColor
    {
        // A Name of "winter" looks up "calendar_event_winter_normal_text_color".
        get { return Loca.Has("calendar_event_" + Name + "_normal_text_color") ? Loca.Get("calendar_event_" + Name + "_normal_text_color") : "#000000FF"; }
    }

    public string ExpiredTextColor
    {
        get { return Loca.Has("calendar_event_" + Name + "_expired_text_color") ? Loca.Get("calendar_event_" + Name + "_expired_text_color") : "#000000FF"; }
    }
}
