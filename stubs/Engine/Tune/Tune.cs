// Stand-in for the TUNE (MobileAppTracking) Unity SDK's static Tune class: records nothing, calls back nothing.
namespace TuneSDK
{
	public static class Tune
	{
		public static void Init(string advertiserId, string conversionKey) { }
		public static void SetExistingUser(bool existingUser) { }
		public static void SetDebugMode(bool debugMode) { }
		public static void SetUserId(string userId) { }
		public static void MeasureSession() { }
		public static void MeasureEvent(TuneEvent tuneEvent) { }
	}
}
