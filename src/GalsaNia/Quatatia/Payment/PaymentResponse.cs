/*
 * Fields shared by every payment response, which the request base class reads to pick the success
 * or failure path.
 */
using UnityEngine;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.Payment {
	public abstract class PaymentResponse {
		public Requests.PaymentResultIdent Result { get; set; }
        public Balance Balance { get; set; }
		public string Detail { get; set; }
		/// <summary>
		/// Maps the JSON key "error_reason" onto ErrorReason.
		/// </summary>
		[JsonProperty("error_reason")]
		public Requests.PaymentFailure ErrorReason { get; set; }
		public Requests.IPaymentRequest Request { get; set; } 
	}

}
