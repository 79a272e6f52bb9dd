namespace GalsaNia.Core.WebServices.JsonRPC
{
	/// <summary>
	/// A JSON-RPC answer: {"id":"N","result":...} or {"id":"N","error":{...}}.
	/// </summary>
	public class JsonRpcResponse<T>
	{
		public string id;

		public T result;

		public JsonRpcError error;
	}
}
