using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Messages
{
	/// <summary>
	/// Registers a task handler with the task factory.
	/// </summary>
	public class RegisterTaskHandlerMessage : MessageBase
	{
		public RegisterTaskHandlerMessage(object sender) : base(sender)
		{
			Handler = (ITaskHandler)sender;
		}

		public ITaskHandler Handler { get; private set; }
	}
}
