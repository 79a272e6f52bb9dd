using System.Collections.Generic;
using GalsaNia.Quatatia.Modules.Jobs;

namespace GalsaNia.Quatatia.Modules.Influence
{
	/// <summary>
	/// Influence values by job type; a job type not set has 0.
	/// </summary>
	public class InfluenceData : IInfluenceData
	{
		private readonly Dictionary<JobType, float> _values = new Dictionary<JobType, float>();

		public float this[JobType jobType]
		{
			get { return GetInfluence(jobType); }
			set { _values[jobType] = value; }
		}

		public IEnumerable<JobType> JobTypes
		{
			get { return _values.Keys; }
		}

		public float GetInfluence(JobType jobType)
		{
			float value;
			return _values.TryGetValue(jobType, out value) ? value : 0f;
		}
	}
}
