using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Tutorial
{
	/// <summary>
	/// A tutorial step asks to show the mini task TaskId.
	/// </summary>
	public class MiniTaskTutorialMessage : MessageBase
	{
		public MiniTaskTutorialMessage(object sender, string taskId) : base(sender)
		{
			TaskId = taskId;
		}

		public string TaskId { get; private set; }
	}
}
