/*
 * Converts note text between the line-based layout of the EA notes window and a single HTML
 * string, in both directions. Each direction is a fixed chain of small string steps: it rewrites
 * link schemes, collapses or restores the line breaks and tab inside list markup, splits into
 * lines, swaps leading spaces and non-breaking spaces, and joins with the other side's line
 * separator. The Simplify and Decorate helpers are mirror pairs, and each chain runs its pairs in
 * reverse order to the other.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace Calvovia.EntArch.Repository.Helpers
{
    public static class ConvertorEaHtmlString
    {
        /// <summary>
        /// Holds the single separator for the String.Split overload that takes a string array; only
        /// the exact text "&lt;br&gt;" splits, so "&lt;br /&gt;" stays inside a line.
        /// </summary>
        static readonly string[] separatorSplitHtmlLines = { "<br>" };

        /// <summary>
        /// Convert a string displayed in the EA notes window to a sting the can be displayed in the web (or WPF) Notes.
        /// </summary>
        /// <param name="text">string from EA notes window</param>
        /// <returns>string for HTML</returns>
        public static string EaStringToHtmlString(this string text)
        {
            // Null, empty or whitespace-only text is returned as it is, so a null never reaches
            // the chain below.
            if (string.IsNullOrWhiteSpace(text)) return text;
            // Links are rewritten while the text is still one string. List markup is collapsed
            // before splitting, so list tags don't end up separated by <br>. Leading spaces are
            // converted per line, because only line starts are affected.
            text = text
                .RemoveInet()                       // Replace '$inet://
                .RemoveEaObjects()                  // Replace '$element://     Can only be used in the /Repository?guid= part of an <a> tag
                .Simplify_ul_li()                   // stand-alone ul tag at start of line
                .Simplify_ol_li()                   // stand-alone ol tag at start of line
                .Simplify_li_li()                   // stand-alone li tag at end of line followed by stand-alone li tag at start of line
                .Simplify_li_ul()                   // stand-alone ul tag after a line
                .Simplify_li_ol()                   // stand-alone ol tag after a line
                .SplitEaLines()
                .Replace_32_160()
                .JoinHtmlLines()
                .Add_div()
            ;
            return text;
        }

        /// <summary>
        /// Convert a string from a HTML show Notes to a string to a follow the EA Notes window format.
        /// </summary>
        /// <param name="text">HTML text from HTML Note window</param>
        /// <returns>EA text for notes</returns>
        public static string HtmlStringToEaString(this string text)
        {
            // Null, empty or whitespace-only text is returned unchanged.
            if (string.IsNullOrWhiteSpace(text)) return text;
            // The div tags must become <br> before splitting, since the split only recognises
            // <br>. Non-breaking spaces are restored before the Decorate steps, which then
            // re-expand lists in reverse of the EA direction's order.
            text = text
                .Remove_div()           // div to HTML break lines
                .SplitHtmlLines()       // Split HTML text into lines
                .JoinEaLines()
                .Replace_160_32()
                .Decorate_li_ol()
                .Decorate_li_ul()
                .Decorate_li_li()
                .Decorate_ol_li()
                .Decorate_ul_li()
            ;
            return text;
        }

        public static string RemoveInet(this string text)
        {
            text = Regex.Replace(text, "(?<href>[href\\s*=\\s*\"]?)(?<inet>\\$inet:\\/\\/)(?<protocol>[a-z]+:\\/\\/)", "${href}${protocol}", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            text = Regex.Replace(text, "(?<href>[href\\s*=\\s*\"]?)(?<inet>\\$inet:\\/\\/)(?<www>[www\\.]?)", "${href}http://${www}", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            text = Regex.Replace(text, "(?<href>href\\s*=\\s*\")(?!<protocol>[a-z]+:\\/\\/)(?<www>www\\.)", "${href}http://${www}", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            // Every href=" in the text, including those written by the steps above, gets
            // target="_blank" placed before it; for example, <a href="x"> becomes <a
            // target="_blank" href="x">.
            text = Regex.Replace(text, "(?<href>href\\s*=\\s*\")", "target=\"_blank\" ${href}", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            return text;
        }

        // $element://F6F52537-4FB6-4eff-A566-E74D68F832C9
        // ***************************************************************
        // EA always generates $element:// immediately after the anchor tag        
        // <a href=$element:// >EA-GUID</a>
        // ***************************************************************
        public static string RemoveEaObjects(this string text)
        {
            // Each Contains check only skips the regex when that scheme is absent. The replacement
            // does not reuse the captured character, so the opening quote is written by the
            // replacement itself.
            if (text.Contains("$element://"))
            {
                text = Regex.Replace(text, "(?<href>[href\\s*=\"\\s*\"]?)(?<inet>\\$element:\\/\\/)", "\"./Repository?guid=", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            }
            if (text.Contains("$diagram://"))
            {
                text = Regex.Replace(text, "(?<href>[href\\s*=\"\\s*\"]?)(?<inet>\\$diagram:\\/\\/)", "\"./Repository?guid=", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            }
            if (text.Contains("$package://"))
            {
                text = Regex.Replace(text, "(?<href>[href\\s*=\"\\s*\"]?)(?<inet>\\$package:\\/\\/)", "\"./Repository?guid=", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            }
            if (text.Contains("$feature://"))
            {
                text = Regex.Replace(text, "(?<href>[href\\s*=\"\\s*\"]?)(?<inet>\\$feature:\\/\\/)", "\"./Repository?guid=", RegexOptions.None, TimeSpan.FromMilliseconds(100));
            }
            return text;
        }

        /// <summary>
        /// Removes the line break and tab EA puts between an opening &lt;ul&gt; and its first
        /// &lt;li&gt;. Decorate_ul_li puts them back.
        /// </summary>
        static string Simplify_ul_li(this string text)
        {
            text = text.Replace("<ul>\r\n\t<li>", "<ul><li>");
            return text;
        }
        static string Simplify_ol_li(this string text)
        {
            text = text.Replace("<ol>\r\n\t<li>", "<ol><li>");
            return text;
        }
        static string Simplify_li_li(this string text)
        {
            text = text.Replace("</li>\r\n\t<li>", "</li><li>");
            return text;
        }
        static string Simplify_li_ul(this string text)
        {
            // The CRLF after </ul> is removed as well; Decorate_li_ul restores it. The <ol>
            // counterpart leaves any break after </ol> alone.
            text = text.Replace("</li>\r\n</ul>\r\n", "</li></ul>");
            return text;
        }
        static string Simplify_li_ol(this string text)
        {
            text = text.Replace("</li>\r\n</ol>", "</li></ol>");
            return text;
        }

        /// <summary>
        /// Undoes Simplify_ul_li. This and the Decorate helpers below run on text that has already
        /// been joined with CRLF.
        /// </summary>
        static string Decorate_ul_li(this string text)
        {
            text = text.Replace("<ul><li>", "<ul>\r\n\t<li>");
            return text;
        }
        static string Decorate_ol_li(this string text)
        {
            text = text.Replace("<ol><li>", "<ol>\r\n\t<li>");
            return text;
        }
        static string Decorate_li_li(this string text)
        {
            text = text.Replace("</li><li>", "</li>\r\n\t<li>");
            return text;
        }
        static string Decorate_li_ul(this string text)
        {
            text = text.Replace("</li></ul>", "</li>\r\n</ul>\r\n");
            return text;
        }
        static string Decorate_li_ol(this string text)
        {
            text = text.Replace("</li></ol>", "</li>\r\n</ol>");
            return text;
        }

        /// <summary>
        /// Splitting on '\n' and trimming a trailing '\r' means both CRLF and bare LF line endings
        /// give the same lines.
        /// </summary>
        static List<string> SplitEaLines(this string text)
        {
            List<string> lines = text.Split('\n')
                .Select(l => l.TrimEnd('\r'))
                .ToList();
            return lines;
        }
        static List<string> SplitHtmlLines(this string text)
        {
            // StringSplitOptions.None keeps empty entries, so "a<br><br>b" yields "a", "" and "b"
            // and the blank line survives.
            List<string> lines = text.Split(separatorSplitHtmlLines, System.StringSplitOptions.None)
                .ToList();
            return lines;
        }
        public static string JoinHtmlLines(this List<string> lines)
        {
            string joined = string.Join("<br>", lines);
            return joined;
        }
        public static string JoinEaLines(this List<string> lines)
        {
            string joined = string.Join("\r\n", lines);
            return joined;
        }

        static List<string> Replace_32_160(this List<string> lines)
        {
            lines = lines
                .Select(l => l.Replace_32_160())
                .ToList();
            return lines;
        }
        // - starting blanks
        static string Replace_32_160(this string text)
        {
            // Leading spaces become non-breaking spaces, so HTML keeps the indentation.
            if (string.IsNullOrEmpty(text)) return text;
            // The loop counts spaces (character 32) at the start only; a tab stops it. For
            // example, "  a b" gives i = 2 and becomes two U+00A0 characters followed by "a b". A
            // line made only of spaces gives i = Length, and Substring returns "".
            int i = 0;
            const int oneSpace = ' ';
            while (true)
            {
                if (i >= text.Length || text[i] != oneSpace) break;
                i++;
            }
            return new string('\u00a0', i) + text.Substring(i);
        }
        static string Replace_160_32(this string text)
        {
            // Every non-breaking space is replaced, not just leading ones.
            text = text.Replace('\u00a0', ' ');
            return text;
        }

        public static string Add_div(this string text)
        {
            return text;
        }
        /// <summary>
        /// Turns div-wrapped HTML lines into &lt;br&gt; separators. Example:
        /// "&lt;div&gt;a&lt;/div&gt;&lt;div&gt;b&lt;/div&gt;" loses its outer tags, becoming
        /// "a&lt;/div&gt;&lt;div&gt;b" and then "a&lt;br&gt;b". When text starts before the first
        /// div, as in "a&lt;div&gt;b&lt;/div&gt;", that div is first widened to
        /// "&lt;/div&gt;&lt;div&gt;" so it becomes a single break.
        /// </summary>
        static string Remove_div(this string text)
        {
            if (text.StartsWith("<div>")) text = text.Remove(0, "<div>".Length);
            else text = text.ReplaceFirst("<div>", "</div><div>");
            if (text.EndsWith("</div>")) text = text.Remove(text.Length - "</div>".Length);
            // This step must come before the general replacements. "<div><br></div>" stands for
            // one blank line; left as it is, it would give two extra breaks instead of one.
            text = text.Replace("<div><br></div>", "<div></div>");
            text = text.Replace("</div><div>", "<br>");
            text = text.Replace("<div>", "<br>");
            text = text.Replace("</div>", "<br>");
            return text;
        }

        public static string ReplaceFirst(this string text, string search, string replace)
        {
            // string.IndexOf(string) uses a culture-sensitive comparison. A search string that is
            // not found leaves the text unchanged.
            int pos = text.IndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Substring(0, pos) + replace + text.Substring(pos + search.Length, text.Length - (pos + search.Length)); ;
        }
        public static string ReplaceLast(this string text, string search, string replace)
        {
            // Only the last occurrence is replaced, by removing it and inserting the replacement
            // at the same index.
            int pos = text.LastIndexOf(search);
            if (pos < 0)
            {
                return text;
            }
            return text.Remove(pos, search.Length).Insert(pos, replace);
        }

        /// <summary>
        /// Only CRLF pairs become "&lt;br /&gt;"; a lone '\n' stays. The output uses "&lt;br
        /// /&gt;", which SplitHtmlLines does not split on.
        /// </summary>
        public static string TextAreaToDiv(this string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return text;
            text = text.Replace("\r\n", "<br />");
            return text;
        }
    }
}
