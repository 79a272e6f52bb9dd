/*
 * JSON model of one calendar entry. OpenStatus and Status are write-only setters that turn server
 * strings into enum values during deserialization, and the enum properties hold the result.
 * DefaultTypeData turns time deltas into fixed points on Unity's realtime clock, so reading them
 * later gives the seconds remaining at that moment.
 */
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json;
using UnityEngine;

[JsonObject, System.Serializable]
public class VOCalendarEntry
{
    /// <summary>
    /// The Status setter maps both "open" and "opened" to Open, so Opened is never set there.
    /// </summary>
    public enum OpenState
    {
        Openable,
        Closed,
        Open,
        Opened,
    }

    public enum State
    {
        OpenableForPremium,
        Default,
        NotReady,
    }

    public VOSeasonEventReward Content { get; set; }
    public int Height { get; set; }
    public int Id { get; set; }
    public string Name { get; set; }

    [JsonProperty("open_price")]
    public VOPrice OpenPrice { get; set; }

    [JsonProperty("open_status")]
    public string OpenStatus
    {
        set
        {
            // Any other string becomes NotReady. If the JSON lacks open_status entirely, the
            // setter never runs and CurrentState keeps the default OpenableForPremium.
            switch (value)
            {
                case "premium_later":
                    CurrentState = State.OpenableForPremium;
                    break;
                case "default":
                    CurrentState = State.Default;
                    break;
                default:
                    CurrentState = State.NotReady;
                    break;
            }
        }
    }

    public State CurrentState { get; private set; }
    public OpenState CurrentOpenState { get; set; }

    [JsonProperty("x")]
    public int PositionX { get; set; }

    [JsonProperty("y")]
    public int PositionY { get; set; }

    public string Status
    {
        set
        {
            // Any unlisted string gives Closed. If status is absent, CurrentOpenState stays at its
            // default, Openable.
            switch (value)
            {
                case "openable":
                    CurrentOpenState = OpenState.Openable;
                    break;
                case "opened":
                    CurrentOpenState = OpenState.Open;
                    break;
                case "open":
                    CurrentOpenState = OpenState.Open;
                    break;
                default:
                    CurrentOpenState = OpenState.Closed;
                    break;
            }
        }
    }

    [JsonProperty("type_default")]
    public DefaultTypeData TypeDefault { get; set; }

    [JsonProperty("update_delta")]
    public int UpdateDelta { get; set; }

    [JsonProperty("visual_type")]
    public string VisualType { get; set; }

    public int Width { get; set; }

    public class DefaultTypeData
    {
        float fromDelta;
        float toDelta;

        [JsonProperty("from_delta")]
        public float FromDelta
        {
            // A value of 60 set at realtime 100 is stored as 160. Read at 130, it gives 30, and it
            // turns negative once the moment passes.
            get { return fromDelta - Time.realtimeSinceStartup; }
            set { fromDelta = value + Time.realtimeSinceStartup; }
        }

        [JsonProperty("open_price")]
        public VOPrice OpenPrice { get; set; }
        [JsonProperty("to_delta")]
        public float ToDelta
        {
            get { return toDelta - Time.realtimeSinceStartup; }
            set { toDelta = value + Time.realtimeSinceStartup; }
        }
    }
}
