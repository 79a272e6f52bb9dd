namespace GalsaNia.Quatatia.Helper
{
	/// <summary>
	/// Label layout helpers.
	/// </summary>
	public static class TextUtils
	{
		/// <summary>
		/// Lowers the label's font size until its text fits the label's width on one line (a glyph
		/// taken as half the font size wide).
		/// </summary>
		public static void MakeTextFit(UILabel label)
		{
			if (label == null || string.IsNullOrEmpty(label.text) || label.width <= 0)
			{
				return;
			}
			int fitting = label.width * 2 / label.text.Length;
			if (fitting < label.fontSize)
			{
				label.fontSize = System.Math.Max(1, fitting);
			}
		}
	}
}
