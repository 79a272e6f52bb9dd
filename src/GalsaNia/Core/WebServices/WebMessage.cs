using System.Net;

namespace GalsaNia.Core.WebServices
{
	/// <summary>
	/// One remote request on its way through the message queue, and its answer.
	/// </summary>
	public class WebMessage
	{
		#region Request

		public int requestId;

		public string url;

		public string contentType;

		public object[] originalParameters;

		public WebMessagePostData currentPostData;

		/// <summary>
		/// The request body. Stays empty when the call answered from a cached result; such a
		/// message is never sent.
		/// </summary>
		public string postData;

		public int tries;

		#endregion


		#region Answer

		public string result;

		public string error;

		public WebExceptionStatus status;

		#endregion


		/// <summary>
		/// Serialises currentPostData into postData (again after a change such as resend).
		/// </summary>
		public void BuildPostData()
		{
			postData = RemoteServices.Converter.SerializeObject( currentPostData );
		}
	}
}
