using GalsaNia.Core.Game;

namespace GalsaNia.Quatatia.Modules.Jobs
{
	/// <summary>
	/// Something that has work for employees or services for visitors (feeding an animal,
	/// watering a decoration ...).
	/// </summary>
	public interface IJobProvider
	{
		bool HasJob(JobType jobType);

		void DoJob(JobType jobType);

		/// <summary>
		/// The direction a worker standing on directionFrom faces to do the job.
		/// </summary>
		Cell GetJobDirection(Cell directionFrom);
	}
}
