/*
 * Request object with no fields, used for the game constants table.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
    public class GetGameConstantsTableRequest
    {
        public GetGameConstantsTableRequest ()
        {
        }
    }
}
