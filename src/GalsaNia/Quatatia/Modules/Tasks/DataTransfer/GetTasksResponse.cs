using System.Collections.Generic;

namespace GalsaNia.Quatatia.Modules.Tasks.DataTransfer
{
	/// <summary>
	/// The task catalog (Tasks."getTasks"), read straight as a list.
	/// </summary>
	public class GetTasksResponse : List<VOMiniTask>
	{
	}
}
