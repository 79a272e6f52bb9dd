/*
 * Gift purchase response that adds nothing to the card purchase response.
 */
using GalsaNia.Quatatia.Modules.Cards.Payment;

public class BuyGiftCardResponse : BuyCardResponse
{
    public BuyGiftCardResponse()
    {
    }
}
