using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Security.Permissions;


namespace PELMEDEX.Text.RegularExpression
{
    public static class RegExUtilities
    {
        /// <summary>
        /// Takes a text value and an expression for validation and returns true if it passes the check.
        /// </summary>
        /// <param name="text">The text to compare against the match.</param>
        /// <param name="regExToMatch">The match expression to compare against the text.</param>
        /// <returns>True if the text value passes the match, otherwise False.</returns>
        public static Boolean ValidateText(string text, string regExToMatch)
        {
            // Both arguments must be non-null and non-empty, so an empty text can never be tested
            // against a pattern that accepts empty input.
            Guard.ArgumentNotNullOrEmptyString(text, "text");
            Guard.ArgumentNotNullOrEmptyString(regExToMatch, "regExToMatch");
            // Any failure while building or running the pattern, such as a malformed expression,
            // is written to debug output and reported as a non-match rather than thrown.
            try
            {

                // The pattern is compiled anew on every call, and IsMatch looks for a match
                // anywhere in the text unless the expression itself is anchored.
                Regex r = new Regex(regExToMatch);
                return r.IsMatch(text);
            }
            catch (Exception exc)
            {
                System.Diagnostics.Debug.WriteLine(exc.Message);
                return false;
            }
        }


        /// <summary>
        /// Replaces a string with wildcards in it with the equivalent for use by RegEx.
        /// </summary>
        /// <param name="text">The text to change to RegEx</param>
        /// <returns>The same text as a regular expression</returns>
        public static string ReplaceCommandLineWildcards(string text)
        {
            // Empty input is allowed here and comes back empty.
            Guard.ArgumentNotNull(text, "text");

            // Question marks must be rewritten before asterisks, because the asterisk replacement
            // adds a dot that must not be touched again. For example "a?b*" becomes "a.b.*". Other
            // regex metacharacters such as "." are left unescaped, so "file.txt" still matches
            // "fileXtxt".
            text = text.Replace("?", ".");
            text = text.Replace("*", ".*");

            return text;
        }

        /// <summary>
        /// Removes HTML content from a provided string.
        /// </summary>
        /// <param name="html">The string with HTML</param>
        /// <returns>A cleaned string</returns>
        public static string CleanHtml(string html)
        {
            // remove any global import statements that may be embedded in the html
            html = Regex.Replace(html, @"@([\x00-\x08][\x0B-\x0C][\x0E-\x20])", "", RegexOptions.IgnoreCase);

            // remove all the HTML comments
            html = Regex.Replace(html, @"<!--((?!-->).|\s)*-->", "", RegexOptions.IgnoreCase);

            // Every alternative lets whitespace and entity references such as "&#115;" appear
            // between the letters of a tag name, so a split or encoded name is still caught. Each
            // paired form matches an opening tag, text with no "<", and any closing tag of the
            // same shape, and it is listed before the single-tag form so the paired form wins
            // where both could match.
            StringBuilder pattern = new StringBuilder();
            //remove all scriptingn blocks
            pattern.Append(@"(<(\s*)(\&[^\;]+;)*(\s*)(s(\s*)(\&[^\;]+;)*(\s*)c(\s*)(\&[^\;]+;)*(\s*)r(\s*)(\&[^\;]+;)*(\s*)i(\s*)(\&[^\;]+;)*(\s*)p(\s*)(\&[^\;]+;)*(\s*)t)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)c(\s*)(\&[^\;]+;)*(\s*)r(\s*)(\&[^\;]+;)*(\s*)i(\s*)(\&[^\;]+;)*(\s*)p(\s*)(\&[^\;]+;)*(\s*)t)[^>]*>)");
            //remove all single scripting blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(s(\s*)(\&[^\;]+;)*(\s*)c(\s*)(\&[^\;]+;)*(\s*)r(\s*)(\&[^\;]+;)*(\s*)i(\s*)(\&[^\;]+;)*(\s*)p(\s*)(\&[^\;]+;)*(\s*)t)[^>]*>)");
            //remove all style blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)(\&[^\;]+;)*(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all single style blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)(\&[^\;]+;)*(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all applet blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(a(\s*)(\&[^\;]+;)*(\s*)p(\s*)(\&[^\;]+;)*(\s*)p(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)t)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all single applet blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(a(\s*)(\&[^\;]+;)*(\s*)p(\s*)(\&[^\;]+;)*(\s*)p(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)t)[^>]*>)");
            //remove all body blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(b(\s*)(\&[^\;]+;)*(\s*)o(\s*)(\&[^\;]+;)*(\s*)d(\s*)(\&[^\;]+;)*(\s*)y)[^>]*>)");
            //remove all embed blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(e(\s*)(\&[^\;]+;)*(\s*)m(\s*)(\&[^\;]+;)*(\s*)b(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)d)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all single embed blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(e(\s*)(\&[^\;]+;)*(\s*)m(\s*)(\&[^\;]+;)*(\s*)b(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)d)[^>]*>)");
            //remove all frame blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(f(\s*)(\&[^\;]+;)*(\s*)r(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)m(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all single frame blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(f(\s*)(\&[^\;]+;)*(\s*)r(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)m(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all frameset blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(f(\s*)(\&[^\;]+;)*(\s*)r(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)m(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)s(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)t)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all single frameset blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(f(\s*)(\&[^\;]+;)*(\s*)r(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)m(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)s(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)t)[^>]*>)");
            //remove all iframe blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(i(\s*)(\&[^\;]+;)*(\s*)f(\s*)(\&[^\;]+;)*(\s*)r(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)m(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all single iframe blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(i(\s*)(\&[^\;]+;)*(\s*)f(\s*)(\&[^\;]+;)*(\s*)r(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)m(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all layer blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(l(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)y(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)r)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all single layer blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(l(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)y(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)r)[^>]*>)");
            //remove all link blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(l(\s*)(\&[^\;]+;)*(\s*)i(\s*)(\&[^\;]+;)*(\s*)n(\s*)(\&[^\;]+;)*(\s*)k)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all single link blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(l(\s*)(\&[^\;]+;)*(\s*)i(\s*)(\&[^\;]+;)*(\s*)n(\s*)(\&[^\;]+;)*(\s*)k)[^>]*>)");
            //remove all ilayer blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(i(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)y(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)r)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all single ilayer blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(i(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)y(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)r)[^>]*>)");
            //remove all meta blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(m(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)t(\s*)(\&[^\;]+;)*(\s*)a)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all single meta blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(m(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)t(\s*)(\&[^\;]+;)*(\s*)a)[^>]*>)");
            //remove all object blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(o(\s*)(\&[^\;]+;)*(\s*)b(\s*)(\&[^\;]+;)*(\s*)j(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)c(\s*)(\&[^\;]+;)*(\s*)t)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all single object blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(o(\s*)(\&[^\;]+;)*(\s*)b(\s*)(\&[^\;]+;)*(\s*)j(\s*)(\&[^\;]+;)*(\s*)e(\s*)(\&[^\;]+;)*(\s*)c(\s*)(\&[^\;]+;)*(\s*)t)[^>]*>)");
            //remove all input blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(i(\s*)(\&[^\;]+;)*(\s*)n(\s*)(\&[^\;]+;)*(\s*)p(\s*)(\&[^\;]+;)*(\s*)u(\s*)(\&[^\;]+;)*(\s*)t)[^>]*>[^<]*<(\s*)(\&[^\;]+;)*(\s*)\/(s(\s*)(\&[^\;]+;)*(\s*)t(\s*)y(\s*)(\&[^\;]+;)*(\s*)l(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");
            //remove all single input blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(i(\s*)(\&[^\;]+;)*(\s*)n(\s*)(\&[^\;]+;)*(\s*)p(\s*)(\&[^\;]+;)*(\s*)u(\s*)(\&[^\;]+;)*(\s*)t)[^>]*>)");
            //remove all form blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(f(\s*)(\&[^\;]+;)*(\s*)o(\s*)(\&[^\;]+;)*(\s*)r(\s*)(\&[^\;]+;)*(\s*)m)[^>]*>)");
            //remove all base blocks
            pattern.Append(@"|(<(\s*)(\&[^\;]+;)*(\s*)(b(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)s(\s*)(\&[^\;]+;)*(\s*)e)[^>]*>)");

            // All tag alternatives are removed in a single case-insensitive pass. Text between a
            // removed opening tag and a later closing tag stays in place unless the paired form
            // matched it.
            html = Regex.Replace(html, pattern.ToString(), "", RegexOptions.IgnoreCase);

            //remove all inline scripting
            html = Regex.Replace(html, @"\s(on)[\w]+\s?\=\s?((\""[^\""]*\"")|(\'[^\""]*\'))", "", RegexOptions.IgnoreCase);
            //set the position to relative if is set to absolute
            html = Regex.Replace(html, @"<([^>]*)(style)(.*)(position\:)(\s)*(absolute)([^>]*)>", "<$1$2$3$4$5relative$7>", RegexOptions.IgnoreCase);
            //remove all the javascript's assignment blocks
            html = Regex.Replace(html, @"(j(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)v(\s*)(\&[^\;]+;)*(\s*)a(\s*)(\&[^\;]+;)*(\s*)s(\s*)(\&[^\;]+;)*(\s*)c(\s*)(\&[^\;]+;)*(\s*)r(\s*)(\&[^\;]+;)*(\s*)i(\s*)(\&[^\;]+;)*(\s*)p(\s*)(\&[^\;]+;)*(\s*)t(\s*)(\&[^\;]+;)*(\s*):)", String.Empty, RegexOptions.IgnoreCase); //javascript : void
            //remove all the VbScript's assignment blocks
            html = Regex.Replace(html, @"(v(\s*)(\&[^\;]+;)*(\s*)b(\s*)(\&[^\;]+;)*(\s*)s(\s*)(\&[^\;]+;)*(\s*)c(\s*)(\&[^\;]+;)*(\s*)r(\s*)(\&[^\;]+;)*(\s*)i(\s*)(\&[^\;]+;)*(\s*)p(\s*)(\&[^\;]+;)*(\s*)t(\s*)(\&[^\;]+;)*(\s*):)", String.Empty, RegexOptions.IgnoreCase); //vbscript : void
            // The steps run in a fixed order: comments first, then tags, then event attributes,
            // then positioning, then script schemes. Each later pass works on the output of the
            // earlier ones.
            return html;
        }
    }
}
