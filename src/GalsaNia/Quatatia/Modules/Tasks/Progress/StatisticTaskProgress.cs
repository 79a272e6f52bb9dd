/*
 * Reads one named statistic counter on each call, so progress follows the counter's current value
 * rather than adding up changes.
 */
using GalsaNia.Quatatia.Modules.Statistics;

namespace GalsaNia.Quatatia.Modules.Tasks.Progress
{
	/// <summary>
	/// Counts a statistic counter.
	/// </summary>
	public class StatisticTaskProgress : ITaskProgress
	{
		private readonly IStatistics _statistics;
		private readonly string _statField;

		public StatisticTaskProgress(IStatistics statistics, string statField)
		{
			_statistics = statistics;
			_statField = statField;
		}

		public float GetCount()
		{
			return _statistics.GetStat(_statField);
		}
	}
}
