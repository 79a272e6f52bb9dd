namespace GalsaNia.Quatatia.Payment.Requests
{
	/// <summary>
	/// A purchase whose server answer is of type T once it has arrived.
	/// </summary>
	public interface IPaymentRequest<out T>
	{
		T Response { get; }
	}
}
