/*
 * Response to a money exchange call; it carries only the shared payment response fields.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Payment {
	public class ExchangeMoneyResponse : PaymentResponse {}
}
