using GalsaNia.Core.Messages;

namespace GalsaNia.Quatatia.Modules.Tasks.Actions
{
	/// <summary>
	/// Opens a window (publishes the Navigate message it was made with).
	/// </summary>
	public class NavigateTaskAction : ITaskAction
	{
		private readonly Navigate _navigate;
		private readonly IMessageBus _bus;

		public NavigateTaskAction(Navigate navigate, IMessageBus bus)
		{
			_navigate = navigate;
			_bus = bus;
		}

		public void Execute()
		{
			_bus.Publish(_navigate);
		}
	}
}
