namespace GalsaNia.Core.WebServices
{
	/// <summary>
	/// The JSON-RPC request envelope. Fields are serialised in declaration order:
	/// {"source","method","params","id","resend"}.
	/// </summary>
	public class WebMessagePostData
	{
		public string source;

		public string method;

		public object[] @params;

		public int id;

		/// <summary>
		/// True when the same request (same id) is sent again after a transport failure.
		/// </summary>
		public bool resend;
	}
}
