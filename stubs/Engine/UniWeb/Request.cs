// Stand-in for the UniWeb HTTP library's HTTP.Request: only the shared cookie jar that src/ resets.
using System.Net;

namespace HTTP
{
	public class Request
	{
		/// <summary>Cookies sent with and stored from every WebRequest.</summary>
		public static CookieContainer cookies = new CookieContainer();
	}
}
