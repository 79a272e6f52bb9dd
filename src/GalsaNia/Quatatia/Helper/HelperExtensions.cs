namespace GalsaNia.Quatatia.Helper
{
	/// <summary>
	/// Null checks that also treat a destroyed engine object as null.
	/// </summary>
	public static class HelperExtensions
	{
		public static bool IsNull(object value)
		{
			var engineObject = value as UnityEngine.Object;
			return value == null || (engineObject is UnityEngine.Object && engineObject == null);
		}
	}
}
