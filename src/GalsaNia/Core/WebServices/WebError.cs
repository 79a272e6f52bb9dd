namespace GalsaNia.Core.WebServices
{
	/// <summary>
	/// A failed remote call: a server error answer or a transport failure.
	/// </summary>
	public class WebError
	{
		public string message;

		public object[] data;

		public int code;
	}
}
