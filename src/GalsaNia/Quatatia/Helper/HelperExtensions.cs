namespace GalsaNia.Quatatia.Helper
{
	/// <summary>
	/// Small checks shared by the views.
	/// </summary>
	public static class HelperExtensions
	{
		/// <summary>
		/// True for null, and for an engine object that has been destroyed.
		/// </summary>
		public static bool IsNull( object value )
		{
			UnityEngine.Object engineObject = value as UnityEngine.Object;
			return value == null || ( engineObject != null && engineObject == null );
		}
	}
}
