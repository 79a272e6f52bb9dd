/*
 * Message published with its sender and the balance object that now applies.
 */
using GalsaNia.Core.Messages;
using GalsaNia.Quatatia.Payment;

public class BalanceChanged : MessageBase
{
	public IBalance NewBalance;

	public BalanceChanged(object sender, IBalance newBalance)
		: base(sender)
	{
		NewBalance = newBalance;
	}
}
