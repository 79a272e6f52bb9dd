namespace GalsaNia.Quatatia.Helper
{
	/// <summary>
	/// Label helpers.
	/// </summary>
	public static class TextUtils
	{
		#region Constants

		/// <summary>
		/// Average glyph width as a share of the font size, for measuring without font metrics.
		/// </summary>
		private const float GlyphWidth = 0.5f;

		private const int MinFontSize = 8;

		#endregion

		#region Public Methods

		/// <summary>
		/// Makes the label's font smaller until its text fits the label's width (down to a minimum
		/// size); a label without a width is left as it is.
		/// </summary>
		public static void MakeTextFit(UILabel label)
		{
			if (label == null || label.width <= 0 || string.IsNullOrEmpty(label.text))
			{
				return;
			}
			while (label.fontSize > MinFontSize && label.text.Length * label.fontSize * GlyphWidth > label.width)
			{
				label.fontSize--;
			}
		}

		#endregion
	}
}
