/*
 * Client for the server's "Payment" service. Each operation is an UpJsonCall field, created once
 * in the constructor with the remote method name it invokes. Each wrapper method packs its
 * arguments into a positional object array and forwards the result and error callbacks to that
 * call. The error callback is optional and defaults to null. Responses are returned as the typed
 * classes named in the generic arguments.
 */
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia.User.Messages;
using GalsaNia.Quatatia.WebServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;

namespace GalsaNia.Quatatia.Payment {
	public class PaymentService : BaseService {
		public UpJsonCall<GetBuyOptionsResponse> getBuyOptions;
        public UpJsonCall<ExchangeMoneyResponse> exchangeMoney;
        public UpJsonCall<ExpandBuildingZoneResponse> expandBuildingZone;
		public UpJsonCall<RechargeEnclosureObjectResponse> rechargeEnclosureObject;

	    public PaymentService(IRemoteServices remoting) : base(remoting, "Payment")
	    {
	        this.getBuyOptions = new UpJsonCall<GetBuyOptionsResponse>(this, "getBuyOptions");
            this.exchangeMoney = new UpJsonCall<ExchangeMoneyResponse>(this, "exchangeMoney");
            // The remote method name here is "expandPark" and does not match the field name.
            this.expandBuildingZone = new UpJsonCall<ExpandBuildingZoneResponse>(this, "expandPark");
			this.rechargeEnclosureObject = new UpJsonCall<RechargeEnclosureObjectResponse>(this, "rechargeEnclosureObject");
	    }


	    /// <summary>
	    /// PaymentManager passes null as the option when it loads all buy options.
	    /// </summary>
	    public void GetBuyOptions(string option, Action<GetBuyOptionsResponse> resultCallback, Action<GalsaNia.Core.WebServices.WebError> errorCallback = null) {
			getBuyOptions.Call(resultCallback, errorCallback, new object[] { option });
		}

        public void ExchangeMoney(int amount, Action<ExchangeMoneyResponse> resultCallback, Action<GalsaNia.Core.WebServices.WebError> errorCallback = null)
        {
            exchangeMoney.Call(resultCallback, errorCallback, new object[] { amount });
        }

        public void ExpandBuildingZone(string paymentIdentifier, string direction, Action<ExpandBuildingZoneResponse> resultCallback, Action<GalsaNia.Core.WebServices.WebError> errorCallback = null)
        {
            expandBuildingZone.Call(
	            resultCallback, 
	            errorCallback, 
				new object[] { paymentIdentifier, direction }
            );
        }

		public void RechargeEnclosureObject(int id, Action<RechargeEnclosureObjectResponse> resultCallback, Action<GalsaNia.Core.WebServices.WebError> errorCallback = null)
        {
			rechargeEnclosureObject.Call(resultCallback, errorCallback, new object[] { id });
        }
	}
}
