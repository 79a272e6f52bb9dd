namespace GalsaNia.Quatatia.Modules.Statistics
{
	/// <summary>
	/// Links a task type to the statistic counter its tasks count.
	/// </summary>
	public interface ITaskStat
	{
		string TaskType { get; }

		string StatField { get; }
	}
}
