namespace GalsaNia.Quatatia.Modules.Statistics
{
	/// <summary>
	/// A task type counted by one statistic counter.
	/// </summary>
	public class TaskStat : ITaskStat
	{
		public TaskStat(string taskType, string statField)
		{
			TaskType = taskType;
			StatField = statField;
		}

		public string TaskType { get; private set; }

		public string StatField { get; private set; }
	}
}
