/*
 * Data object carrying a success flag from a service call.
 */
namespace GalsaNia.Quatatia.Services
{
    public class SuccessResponse
    {
        public SuccessResponse()
        {
        }

        public bool Success { get; set; }
    }
}
