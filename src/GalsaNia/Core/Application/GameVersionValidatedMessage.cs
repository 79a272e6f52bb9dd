using GalsaNia.Core.Messages;

namespace GalsaNia.Core.Application
{
	/// <summary>
	/// The server's answer to the version check: VersionValid is false when this client's
	/// version is not accepted.
	/// </summary>
	public class GameVersionValidatedMessage : MessageBase
	{
		public GameVersionValidatedMessage( object sender, bool versionValid ) : base( sender )
		{
			VersionValid = versionValid;
		}

		public bool VersionValid { get; private set; }
	}
}
