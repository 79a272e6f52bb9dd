namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
	/// <summary>
	/// Request to get all translation table.
	/// </summary>
	public class GetLocalizationTableRequest
	{
	}
}
