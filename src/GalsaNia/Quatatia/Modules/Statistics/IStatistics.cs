namespace GalsaNia.Quatatia.Modules.Statistics
{
	/// <summary>
	/// The player's statistic counters (name to value), fed by the game's jobs. Every change is
	/// announced with a StatisticChangedMessage, so tasks and achievements follow the counters.
	/// </summary>
	public interface IStatistics
	{
		/// <summary>
		/// The counter's value; 0 for a counter never set.
		/// </summary>
		float GetStat(string name);

		void IncrementStat(string name, float amount = 1f);

		void SetStat(string name, float value);

		/// <summary>
		/// Reads the counter again from the server (for counters the server keeps).
		/// </summary>
		void RefreshStat(string name);

		/// <summary>
		/// Makes tasks of the stat's task type count the stat's counter.
		/// </summary>
		void AddTaskStat(ITaskStat stat);
	}
}
