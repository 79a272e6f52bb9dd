/*
 * Picks the VOReward subtype for each JSON reward object, testing in this order: an object value
 * with an id, type "card", an array value, and then a string value.
 */
using System;
using GalsaNia.Quatatia.Helper;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Modules.Rewards
{
  public class RewardConverter : JsonCreationConverter<VOReward>
  {
    protected override VOReward Create(Type objectType, JObject jObject)
    {
      if (FieldExists("id", jObject))
      {
        return new CardReward();
      }
      if (jObject["type"].ToString()=="card")
      {
        return new CardAmountReward();
      }
      if (jObject["value"] is JArray)
      {
        return new GiftReward();
      }
      // A string value that parses as an integer gives IntReward and any other string gives
      // StringReward, while a numeric JSON value falls through to a plain VOReward.
      if (jObject["value"] is JValue)
      {
        var jValue = (JValue)jObject["value"];
        if(jValue.Value.GetType() == typeof(string))
        {
          Int32 newInt = 0;
          if (Int32.TryParse((String)jValue.Value, out newInt))
          {
            return new IntReward();
          }
          return new StringReward();
        }
      }
      return new VOReward();
    }

    bool FieldExists(string fieldName, JObject jObject)
    {
      var val = jObject["value"];
      if (!(val is JObject))
      {
        return false;
      }
      return val[fieldName] != null;
    }

    bool ValueType(Type type, JObject jObject)
    {
      return jObject["value"].Value<string>() != null;
    }
  }
}
