/*
 * Response to a recharge call; the server's extra data stays raw JSON.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Payment
{
    public class RechargeEnclosureObjectResponse : PaymentResponse
    {
        public JToken Data;
    }
}
