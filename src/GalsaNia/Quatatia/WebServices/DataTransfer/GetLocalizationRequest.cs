/*
 * Request that carries only a hash string for the localization fetch.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
    public class GetLocalizationRequest
    {
        public GetLocalizationRequest()
        {
        }

        public string hash { get; set; }
    }
}
