using System;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Reduces HTML (an e-FAQ answer, a response item) to plain text with line breaks: block
    /// elements and &lt;br&gt; end lines, list items start with "* ", other tags are dropped,
    /// character references are decoded and runs of white space collapse to one space, as a
    /// browser shows them (except inside &lt;pre&gt;). Text without any tag is returned as it is.
    /// </summary>
    internal class PlainTextRenderer
    {
        private static readonly Regex _AnyTag = new Regex(@"<[a-zA-Z/!]", RegexOptions.Compiled);
        private static readonly Regex _Token = new Regex(
            @"<!--.*?-->|<(script|style)\b[^>]*>.*?</\1\s*>|<(/?)([a-zA-Z][a-zA-Z0-9]*)\b[^>]*>|[^<]+|<",
            RegexOptions.Compiled | RegexOptions.Singleline | RegexOptions.IgnoreCase);
        private static readonly Regex _WhiteSpace = new Regex(@"\s+", RegexOptions.Compiled);
        private const int _LineWidth = 80;

        public PlainTextRenderer()
        {
            WrapLines = true;
        }

        /// <summary>
        /// Gets or sets whether lines longer than 80 characters are broken between words. On by
        /// default.
        /// </summary>
        public bool WrapLines { get; set; }

        /// <summary>
        /// Gets or sets whether the line breaks that end the text are removed.
        /// </summary>
        public bool RemoveTrailingNewlines { get; set; }

        /// <summary>
        /// Renders <paramref name="html"/>; null renders as empty text.
        /// </summary>
        public StringBuilder Render(string html)
        {
            if (string.IsNullOrEmpty(html))
            {
                return new StringBuilder();
            }
            string text = _AnyTag.IsMatch(html) ? RenderHtml(html) : html;
            if (WrapLines)
            {
                text = Wrap(text);
            }
            var result = new StringBuilder(text);
            if (RemoveTrailingNewlines)
            {
                while (result.Length > 0 && (result[result.Length - 1] == '\n' || result[result.Length - 1] == '\r'))
                {
                    result.Length--;
                }
            }
            return result;
        }

        private static string RenderHtml(string html)
        {
            var output = new StringBuilder(html.Length);
            int preDepth = 0;
            foreach (Match token in _Token.Matches(html))
            {
                if (token.Groups[3].Success)
                {
                    string tag = token.Groups[3].Value.ToLowerInvariant();
                    bool closing = token.Groups[2].Value == "/";
                    switch (tag)
                    {
                        case "br":
                            output.Append('\n');
                            break;
                        case "li":
                            if (!closing)
                            {
                                StartLine(output);
                                output.Append("* ");
                            }
                            break;
                        case "pre":
                            preDepth = Math.Max(0, preDepth + (closing ? -1 : 1));
                            StartLine(output);
                            break;
                        case "p": case "div": case "tr": case "table": case "ul": case "ol": case "blockquote":
                        case "h1": case "h2": case "h3": case "h4": case "h5": case "h6": case "hr":
                            StartLine(output);
                            break;
                        case "td": case "th":
                            if (closing)
                            {
                                output.Append('\t');
                            }
                            break;
                    }
                }
                else if (token.Value.StartsWith("<!--", StringComparison.Ordinal) || token.Groups[1].Success)
                {
                    // Comments, scripts and styles show nothing.
                }
                else
                {
                    string text = WebUtility.HtmlDecode(token.Value);
                    if (preDepth == 0)
                    {
                        text = _WhiteSpace.Replace(text, " ");
                        if (text == " " && (output.Length == 0 || output[output.Length - 1] == '\n'))
                        {
                            continue;
                        }
                    }
                    output.Append(text);
                }
            }
            // Spaces left at the ends of lines and more than one blank line in a row are dropped.
            string[] lines = output.ToString().Replace("\u00A0", " ").Split('\n');
            var result = new StringBuilder();
            int blankLines = 0;
            foreach (string line in lines)
            {
                string trimmed = line.Trim(' ', '\t');
                blankLines = trimmed.Length == 0 ? blankLines + 1 : 0;
                if (blankLines < 2 && (result.Length > 0 || trimmed.Length > 0))
                {
                    result.Append(trimmed).Append('\n');
                }
            }
            return result.ToString();
        }

        /// <summary>
        /// Ends the current line unless the output is empty or already at a line start.
        /// </summary>
        private static void StartLine(StringBuilder output)
        {
            if (output.Length > 0 && output[output.Length - 1] != '\n')
            {
                output.Append('\n');
            }
        }

        private string Wrap(string text)
        {
            var result = new StringBuilder(text.Length);
            string[] lines = text.Split('\n');
            for (int i = 0; i < lines.Length; i++)
            {
                if (i > 0)
                {
                    result.Append('\n');
                }
                string line = lines[i];
                while (line.Length > _LineWidth)
                {
                    int breakAt = line.LastIndexOf(' ', _LineWidth);
                    if (breakAt <= 0)
                    {
                        // A word longer than the line stays whole.
                        breakAt = line.IndexOf(' ', _LineWidth);
                        if (breakAt < 0)
                        {
                            break;
                        }
                    }
                    result.Append(line, 0, breakAt).Append('\n');
                    line = line.Substring(breakAt + 1);
                }
                result.Append(line);
            }
            return result.ToString();
        }
    }
}
