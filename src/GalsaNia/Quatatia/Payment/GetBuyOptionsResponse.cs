/*
 * List of raw JSON buy options, which PaymentManager turns into VOBuyOption entries.
 */
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Payment
{
    public class GetBuyOptionsResponse : List<JToken>
    {}
}
