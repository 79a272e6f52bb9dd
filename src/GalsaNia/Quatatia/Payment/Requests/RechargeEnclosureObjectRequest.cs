/*
 * Pays to refill an enclosure object for a single price. The confirmation text depends on the
 * object's type string, and the purchase call sends only the object id. On success the object's
 * data is replaced from the response, and a recharge effect is published at the owner's cell.
 */
using GalsaNia.Core.Service;
using GalsaNia.Core.Messages;
using GalsaNia.Core.WebServices;
using GalsaNia.Quatatia;
using GalsaNia.Quatatia.Modules.Effects;
using GalsaNia.Quatatia.Modules.Effects.Messages;
using GalsaNia.Quatatia.Park;
using GalsaNia.Quatatia.Services;
using System;

namespace GalsaNia.Quatatia.Payment.Requests
{
    public class RechargeEnclosureObjectRequest : BasePaymentRequest<PaymentService, RechargeEnclosureObjectResponse>
    {
        private EnclosureObjectDataProvider _data;
        private int _charges;

        public RechargeEnclosureObjectRequest(EnclosureObjectDataProvider data, IPrice price, PaymentService paymentService,
                                              int charges)
            : base(price, 1, paymentService)
        {
            _data = data;
            _charges = charges;
        }

        protected override void OnValidatePriceSuccess()
        {
            //this popup should open Confirmation Popup

            if (_data.EnclosureObjectType.TypeString.Equals("drinking"))
            {
                // Appending an empty string turns the charge count into text, e.g. 3 becomes "3",
                // which fills the charges placeholder.
                ShowConfirmationPopup(Loca.Get("purchase_recharge_enclosure_object_title"),
                                     Loca.Get("purchase_recharge_enclosure_drink_content", "charges", _charges + (string.Empty)),
                                     "icon_fill_object");
            }
            else if (_data.EnclosureObjectType.TypeString.Equals("feeding"))
            {
                ShowConfirmationPopup(Loca.Get("purchase_recharge_enclosure_object_title"),
                                     Loca.Get("purchase_recharge_enclosure_feed_content", "charges", _charges + (string.Empty)),
                                     "icon_fill_object");
            }
            else if (_data.EnclosureObjectType.TypeString.Equals("toy"))
            {
                ShowConfirmationPopup(Loca.Get("purchase_recharge_enclosure_object_title"),
                                     Loca.Get("purchase_recharge_enclosure_toy_content", "charges", _charges + (string.Empty)),
                                     "icon_fill_object");
            }
            else
            {
                ShowConfirmationPopup(Loca.Get("purchase_recharge_enclosure_object_title"),
                                     Loca.Get("purchase_recharge_enclosure_object_content2", "charges", _charges + (string.Empty)),
                                     "icon_fill_object");
            }
        }

        protected override void PerformPurchase()
        {
            // Only the object id goes to the service; the price and charge count held here are not
            // passed.
            Service.RechargeEnclosureObject(_data.Id, OnPerformPurchaseResult, OnPerformPurchaseFault);
        }

        protected override void OnPerformPurchaseSuccess(RechargeEnclosureObjectResponse response)
        {
            base.OnPerformPurchaseSuccess(response);
            // Base success handling runs before the local object data is replaced.
            _data.UpdateData(response.Data);
           

            // The effect is placed at the owner's cell and starts after a half-second delay.
            ServiceLocator.Instance.GetService<IMessageBus>().Publish(
                new ShowEffectMessage(this, EffectType.RechargeEffect)
                {
                    GameCell = _data.Owner.Spatial.Cell,
                    Delay    = 0.5f
                }
            );
        }
    }
}
