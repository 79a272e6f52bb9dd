namespace GalsaNia.Quatatia.Modules.Statistics.DataTransfer
{
	/// <summary>
	/// One statistic counter as user."getStatistic" answers it.
	/// </summary>
	public class GetStatisticResponse
	{
		public string Name { get; set; }

		public float Value { get; set; }
	}
}
