/*
 * Converts simple HTML into NGUI label markup. Line breaks become newlines, bold and italic become
 * color tags, and any other tag is removed.
 */
using System;
using System.Text.RegularExpressions;

namespace Galsania.Quatatia.Helper
{
    using UnityEngine;

    internal class HtmlNguiStringParser
    {
        private const string HTML_NEW_LINE = "<br>";
        private const string HTML_NEW_LINE_2 = "<br/>";
        private const string NGUI_NEWLINE = "\n";

        private const string HTML_FAT = "<b>";
        /// <summary>
        /// Bold text turns red and italics turn green, each closed by NGUI's [-] tag.
        /// </summary>
        private const string FAT_COLOR = "FF0000";
        private const string NGUI_BRACKET_OPEN = "[";
        private const string NGUI_BRACKET_CLOSED = "]";
        private const string HTML_FAT_CLOSING = "</b>";

        private const string ITA_COLOR = "00FF00";
        private const string HTML_ITA = "<i>";
        private const string HTML_ITA_CLOSING = "</i>";

        private const string NGUI_COLOR_ENDING = "-";

        private static Regex reg;

        /// <summary>
        /// replace other html tags
        /// </summary>
        /// <param name="value">the value to replace the tags in</param>
        /// <returns>parsed string</returns>
        internal static string ReplaceHtmlInText(string value)
        {
            // init regx object once
            if (reg == null)
            {
                // Built on first use and then reused. The class excludes '<', '>' and '^', so a
                // tag containing '^' stays in place.
                reg = new Regex("<[^>^<]*>");
            }

            // primary replacements
            var val = value.Replace(HTML_NEW_LINE, NGUI_NEWLINE)
                           .Replace(HTML_NEW_LINE_2, NGUI_NEWLINE)
                           .Replace(
                               HTML_FAT,
                               NGUI_BRACKET_OPEN + FAT_COLOR + NGUI_BRACKET_CLOSED).Replace(
                               HTML_FAT_CLOSING,
                               NGUI_BRACKET_OPEN + NGUI_COLOR_ENDING + NGUI_BRACKET_CLOSED).Replace(
                               HTML_ITA,
                               NGUI_BRACKET_OPEN + ITA_COLOR + NGUI_BRACKET_CLOSED).Replace(
                               HTML_ITA_CLOSING,
                               NGUI_BRACKET_OPEN + NGUI_COLOR_ENDING + NGUI_BRACKET_CLOSED);

            // replace all remaining tags
            val = reg.Replace(val, string.Empty);
            // The specific replacements run before the regex, which would otherwise delete the
            // bold and italic tags. Example: "<b>Hi</b><br><p>x</p>" becomes "[FF0000]Hi[-]" plus
            // a newline plus "x". Matching is case-sensitive, so "<B>" and "<br />" aren't
            // converted but are stripped without a newline.
            return val;
        }
    }
}
