/*
 * Localization reply holding a hash and a single string value, both exactly as received.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
    public class GetLocalizationResponse
    {
        public GetLocalizationResponse()
        {
        }

        public string hash { get; set; }

        public string value { get; set; }
    }
}
