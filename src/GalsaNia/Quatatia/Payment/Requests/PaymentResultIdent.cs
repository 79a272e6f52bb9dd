namespace GalsaNia.Quatatia.Payment.Requests
{
	/// <summary>
	/// Outcome of a purchase as the server reports it in "Result"; anything but Success is a
	/// failure whose reason is in "error_reason".
	/// </summary>
	public enum PaymentResultIdent
	{
		Success,
		Failed
	}
}
