/*
 * Reply to executeBatch: a list of per-action results and the batch id string.
 */
namespace GalsaNia.Quatatia.WebServices.DataTransfer
{
    using System.Collections.Generic;
    using Galsania.Quatatia.WebServices.DataTransfer;

    public class ExecuteBatchResponse
    {
        public ExecuteBatchResponse()
        {
        }

        public List<ExecutionBatchResult> batch { get; set; }

        public string batch_id { get; set; }
    }
}
