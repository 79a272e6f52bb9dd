// Stand-in for the TUNE Unity SDK's TuneEvent and TuneItem (plain data, never sent anywhere).
namespace TuneSDK
{
	public class TuneEvent
	{
		public string name;
		public int level;
		public double revenue;
		public string currencyCode;
		public string receipt;
		public TuneItem[] eventItems;
	}

	public class TuneItem
	{
		public string name;
	}
}
