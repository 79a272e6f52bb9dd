namespace GalsaNia.Core.WebServices.JsonRPC
{
	/// <summary>
	/// The "error" member of a JSON-RPC answer.
	/// </summary>
	public class JsonRpcError
	{
		public int code;

		public string message;

		public object data;
	}
}
