using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Tutorial.Messages
{
	/// <summary>
	/// The tutorial state the windows' tutorial providers show changed (Reason says why).
	/// </summary>
	public class RefreshTutorialProviderMessage : MessageBase
	{
		public RefreshTutorialProviderMessage(object sender, string reason) : base(sender)
		{
			Reason = reason;
		}

		public string Reason { get; private set; }
	}
}
