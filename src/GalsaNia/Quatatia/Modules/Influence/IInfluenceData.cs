using GalsaNia.Quatatia.Modules.Jobs;

namespace GalsaNia.Quatatia.Modules.Influence
{
	/// <summary>
	/// Influence values by job type (how well a cell serves each visitor need).
	/// </summary>
	public interface IInfluenceData
	{
		float GetInfluence(JobType jobType);
	}
}
