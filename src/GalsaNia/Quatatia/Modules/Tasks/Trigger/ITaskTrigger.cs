using System;

namespace GalsaNia.Quatatia.Modules.Tasks.Trigger
{
	/// <summary>
	/// Tells its task, with an amount, when something the task counts happened.
	/// </summary>
	public interface ITaskTrigger
	{
		void Start(Action<float> onTriggered);

		void Stop();
	}
}
