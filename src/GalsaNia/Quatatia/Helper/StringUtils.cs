namespace GalsaNia.Quatatia.Helper
{
	using System;
	using System.Globalization;
	using System.Net;
	using System.Text;

	/// <summary>
	/// Text helpers for labels: grouped numbers, names the server sends HTML-escaped, random ids.
	/// </summary>
	public static class StringUtils
	{
		private const string RandomChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

		private static readonly Random Random = new Random();

		/// <summary>
		/// Whole number with thousands grouped, e.g. 1234567 becomes "1,234,567".
		/// </summary>
		public static string FormatNumber(double number)
		{
			return Math.Round(number).ToString("#,0", CultureInfo.InvariantCulture);
		}

		/// <summary>
		/// Turns HTML entities back into their characters, e.g. "Tom &amp;amp; Jerry" becomes "Tom &amp; Jerry".
		/// </summary>
		public static string ReplaceHtmlChars(string text)
		{
			return WebUtility.HtmlDecode(text);
		}

		public static string GetRandomString(int length)
		{
			var result = new StringBuilder(length);
			for (int i = 0; i < length; i++)
			{
				result.Append(RandomChars[Random.Next(RandomChars.Length)]);
			}
			return result.ToString();
		}
	}
}
