namespace GalsaNia.Core.WebServices
{
	/// <summary>
	/// A group of remote calls. Its name is sent as the "source" of every request.
	/// </summary>
	public abstract class BaseService
	{
		#region Constructor

		protected BaseService( IRemoteServices remoting, string name )
		{
			RemoteServices = remoting;
			Name = name;
		}

		#endregion


		#region Public Members

		public string Name { get; private set; }

		public IRemoteServices RemoteServices { get; private set; }

		/// <summary>
		/// The request url of a call: the endpoint followed by the call's own url part.
		/// </summary>
		public string BuildUrl( string url )
		{
			return RemoteServices.Endpoint + url;
		}

		#endregion
	}
}
