/*
 * Payment response whose Data setter extracts the nested "calendar" object and deserializes it
 * into Calendar.
 */
using GalsaNia.Quatatia.Payment;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

[JsonObject, System.Serializable]
public class VOOpenCalendarEntryResponse : PaymentResponse
{
    public VOCalendarEvent Calendar { get; private set; }

    public JToken Data
    {
        set { Calendar = value["calendar"].ToObject<VOCalendarEvent>(); }
    }
}
