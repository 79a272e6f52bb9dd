/*
 * Gem-paid request that ends a trade slot's cooldown. The constructor stores the slot id.
 * PerformPurchase sends the id through TradePaymentService.AccelerateTradeSlot and routes the
 * result and fault to the base class handlers. The response exposes the raw JSON payload.
 */
using Newtonsoft.Json.Linq;
using GalsaNia.Quatatia.Modules.Trade.Payment;
using GalsaNia.Quatatia.Payment;
using GalsaNia.Quatatia.Payment.Requests;

public class FinishTradeslotCooldownRequest : BasePaymentRequest<TradePaymentService, FinishTradeslotCooldownResponse>
{
    private int slotId;
    
    public FinishTradeslotCooldownRequest(IPrice price, int id, TradePaymentService paymentService) 
        : base(price, PaymentMethod.GemPurchase, paymentService)
    {
        slotId = id;
    }

    protected override void PerformPurchase()
    {
        // The slot id goes into the service parameter named offerId.
        Service.AccelerateTradeSlot(slotId, OnPerformPurchaseResult, OnPerformPurchaseFault);
    }
}

public class FinishTradeslotCooldownResponse : PaymentResponse
{
    public JToken Data { get; set; }
}
