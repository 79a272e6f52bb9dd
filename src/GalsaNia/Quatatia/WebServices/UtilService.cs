/*
 * Wraps four calls of the remote "util" service. Each public method gets a fresh message from
 * RemoteServices, lets the matching call object fill it with that method's arguments, and hands
 * both to QueueMessage, so nothing is returned directly. The call objects are built once in the
 * constructor and reused for every request.
 */
using GalsaNia.Core.WebServices;

using GalsaNia.Quatatia.WebServices.DataTransfer;

using Newtonsoft.Json.Linq;

namespace GalsaNia.Quatatia.WebServices
{
    public class UtilService : BaseService
    {
        /// <summary>
        /// Each call object is bound to this service and a remote method name in the constructor.
        /// The public methods below reuse the same instance on every request.
        /// </summary>
        public UpJsonCall<GetGameConstantsTableResponse> getGameConstantsTable;
        public UpJsonCall<GetLocalizationResponse>       getLocalization;
        public UpJsonCall<GetLocalizationTableResponse>  getLocalizationPart;

        public UpJsonCall<JToken> getLastRecacheDate;

        public UtilService(IRemoteServices remoting)
            : base(remoting, "util")
        {
            this.getGameConstantsTable = new UpJsonCall<GetGameConstantsTableResponse>(this, "getGameConstantsTable");
            this.getLocalization       = new UpJsonCall<GetLocalizationResponse>(this, "getLocalization");
            this.getLocalizationPart   = new UpJsonCall<GetLocalizationTableResponse>(this, "getLocalizationPart");
            this.getLastRecacheDate = new UpJsonCall<JToken>(this, "getLastRecacheDate");
        }

        public void GetGameConstantsTable()
        {
            WebMessage message = this.RemoteServices.CreateMessage();
            this.getGameConstantsTable.PrepareMessage(message);
            this.RemoteServices.QueueMessage(this.getGameConstantsTable, message);
        }

        public void GetLocalization(string hash, string language = "")
        {
            WebMessage message = this.RemoteServices.CreateMessage();
            this.getLocalization.PrepareMessage(message, hash, language);
            this.RemoteServices.QueueMessage(this.getLocalization, message);
        }

        public void GetLocalizationPart(int chunkSize, int nextChunk, string language = "")
        {
            WebMessage message = this.RemoteServices.CreateMessage();
            // Arguments are passed by position, so their order must match what this call expects.
            // The third slot is always sent as null.
            this.getLocalizationPart.PrepareMessage(message, chunkSize, nextChunk, null, language);
            this.RemoteServices.QueueMessage(this.getLocalizationPart, message);
        }

        public void GetLastRecacheDate()
        {
            WebMessage message = this.RemoteServices.CreateMessage();
            this.getLastRecacheDate.PrepareMessage(message);
            this.RemoteServices.QueueMessage(this.getLastRecacheDate, message);
        }
    }
}
