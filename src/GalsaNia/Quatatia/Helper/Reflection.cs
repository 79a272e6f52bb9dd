namespace GalsaNia.Quatatia.Helper
{
	/// <summary>
	/// Helpers that work on objects through reflection.
	/// </summary>
	public static class Reflection
	{
		#region Public Methods

		/// <summary>
		/// Copies the value of every public readable property of source that target's type has
		/// too, and can write, onto target.
		/// </summary>
		public static void CopyProperties(object source, object target)
		{
			var targetType = target.GetType();
			foreach (var property in source.GetType().GetProperties())
			{
				var targetProperty = targetType.GetProperty(property.Name);
				if (property.CanRead && targetProperty != null && targetProperty.CanWrite
					&& targetProperty.PropertyType.IsAssignableFrom(property.PropertyType))
				{
					targetProperty.SetValue(target, property.GetValue(source, null), null);
				}
			}
		}

		#endregion
	}
}
