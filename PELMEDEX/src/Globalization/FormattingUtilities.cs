using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace PELMEDEX.Globalization
{
    ///<summary>
    /// Utility methods and globalization data related to language formatting
    /// An example: how to format Arabic and European text in Arabic settings
    /// below: not all input characters are listed, only basic letters are listed for demo purposes.
    /// 
    /// Original text: 
    /// Reference Number R1234
    /// Set RTL Paragraph Direction - LRO
    /// LRO in Arabic Text: محReference Number R1234 سج
    /// Arabic Setting Text: 123 مح سج
    /// 
    /// Original text:
    /// In the example of مح , with Set RTL Paragraph Direction, direction is RTL but numbers are LTR (same as first example).
    /// LRO LRM: محIn the example of مح , with Set RTL Paragraph Direction, direction is RTL but numbers are LTR (same as first example).سج
    /// Arabic Setting Text: محIn the (((example))) of مح , with Set RTL Paragraph Direction, direction is RTL but numbers are LTR (same as first example).سج
    /// Arabic final text: (in the right context) محIn the )))example(((of مح , with Set RTL Paragraph Direction, direction is RTL but numbers are LTR (same as first example).سج
    /// RLE
    /// RLE, Arabic Setting Text: محIn the example of مح , with Set RTL Paragraph Direction, direction is RTL but numbers are LTR (same as first example).سج
    /// Arabic final text: (in the right context) محIn the )))example(((of مح , with Set RTL Paragraph Direction, direction is RTL but numbers are LTR (same as first example).سج
    /// </summary>
    public static class FormattingUtilities
    {
        #region Constants

        // Embeddings and Overrides
        // The LRE and RLE characters are used to create embeddings
        private const char LEFT_TO_RIGHT_EMBEDDING = '\u202A';
        private const char RIGHT_TO_LEFT_EMBEDDING = '\u202B';

        private const char LEFT_TO_RIGHT_OVERRIDE = '\u202D';
        private const char POP_DIRECTIONAL_FORMATTING = '\u202C';

        // Arabic Letter Mark
        private const char RTL_MARK = '\u200F';

        // Left-to-right mark
        private const char LTR_MARK = '\u200E';

        #endregion

        #region Static Variables

        /// <summary>
        /// Matches one character from the Arabic or Hebrew Unicode blocks, and a single such
        /// character anywhere is enough.
        /// </summary>
        private static readonly Regex RTL_REGEX = new Regex(@"\p{IsArabic}|\p{IsHebrew}");

        // dot, at sign, underscore, hyphen, tilde, exclamation point, dollar sign, single quotation mark, 
        // left parenthesis, right parenthesis, asterisk, plus sign, comma, semicolon, equal sign, colon,
        // left square bracket, right square bracket, left angle bracket, right angle bracket, backslash 

        private static readonly HashSet<char> EMAIL_SPECIAL_CHARS = new HashSet<char>(new[] {
            '.', '@', '_', '-', '~', '!', '$', '\'', '(', ')', '*', '+', ',', ';', '=', ':',
            '[', ']', '<', '>', '\\',
            '0', '1', '2', '3', '4', '5',
            '6', '7', '8', '9',
        });

        #endregion

        #region API

        /// <summary>
        /// Acts only when the current thread's UI culture is right-to-left, and returns null or
        /// empty text unchanged. Text containing Arabic or Hebrew is embedded right-to-left with
        /// marks after brackets. Other text only gets a left-to-right embedding prefix.
        /// </summary>
        public static string HandleRtlTextWithMirrorableGlyphs(string originalText)
        {
            if (String.IsNullOrEmpty(originalText) || !CurrentThreadIsRightToLeft())
                return originalText;

            // If there's any Arabic specific character, then
            Match match = RTL_REGEX.Match(originalText);

            if (match.Success)
            {
                return EmbedRtl(originalText);
            }

            return String.Concat(LEFT_TO_RIGHT_EMBEDDING, originalText);
        }

        static private string EmbedRtl(string originalText)
        {
            StringBuilder builder = new StringBuilder();

            builder.Append(RIGHT_TO_LEFT_EMBEDDING);

            // A right-to-left mark after each bracket gives it a strong right-to-left neighbour,
            // so it resolves right-to-left and is mirrored. "(x)" becomes RLE, "(", RLM, "x", ")",
            // RLM.
            foreach (char c in originalText)
            {
                switch (c)
                {
                    case '(':
                    case ')':
                    case '[':
                    case ']':
                    case '{':
                    case '}':
                    case '<':
                    case '>':
                        {
                            builder.Append(c).Append(RTL_MARK);

                            break;
                        }
                    default:
                        {
                            builder.Append(c);

                            break;
                        }
                }
            }
            
            return builder.ToString();
        }

        /// <summary>
        /// Embed into a RLE since .NETs FormatString method does not handle nested directionality.
        /// Insert RLMs before and after each argument to ensure LTR text in arabic format strings is 
        /// displayed in the correct directionality.
        /// </summary>
        /// <param name="originalText"></param>
        /// <returns></returns>
        public static string HandleRtlFormattedString(FormattedString originalText)
        {
            if (!CurrentThreadIsRightToLeft())
                return string.Format(originalText.Format, originalText.Arguments);

            StringBuilder builder = new StringBuilder();

            // Embed everyting into an RLE
            builder.Append(RIGHT_TO_LEFT_EMBEDDING);

            object[] markedArguments = new object[originalText.Arguments.Length];

            for (int i = 0; i < originalText.Arguments.Length; i++)
            {
                markedArguments[i] = String.Format("{0}{1}{2}", LTR_MARK, originalText.Arguments[i], RTL_MARK);
            }

            builder.Append(String.Format(originalText.Format, markedArguments));

            return builder.ToString();
        }

        public static string HandleRtlPhoneNumberParenthesis(string originalText)
        {
            if (string.IsNullOrEmpty(originalText) || !CurrentThreadIsRightToLeft())
                return originalText;

            var builder = new StringBuilder();

            // Only "(" and whitespace are wrapped in LRE and PDF, while ")" and digits pass
            // through. "(01) 23" becomes LRE, "(", PDF, "01)", LRE, " ", PDF, "23".
            foreach (char c in originalText)
            {
                if (c == '(' || char.IsWhiteSpace(c))
                {
                    builder.Append(LEFT_TO_RIGHT_EMBEDDING).Append(c).Append(POP_DIRECTIONAL_FORMATTING);
                }
                else
                {
                    builder.Append(c);
                }
            }

            return builder.ToString();
        }

        /// <summary>
        /// Prepends a LRO character, which is also handled in WinWS2, 
        /// better than |text| because we also handle the ToString() method.
        /// The user can override any GetText() method by handling the ToString override,
        /// which all our text objects have.
        /// </summary>
        /// <param name="originalText"></param>
        /// <returns></returns>
        public static string GetLeftToRightNumberText(string originalText)
        {
            // No PDF follows, so the override runs to the end of the text. Concat treats null as
            // empty, so null input under a right-to-left UI culture returns just the override
            // character.
            if (CurrentThreadIsRightToLeft())
                return String.Concat(LEFT_TO_RIGHT_OVERRIDE, originalText);
            else
                return originalText;
        }

        #endregion

        #region Helpers

        static private bool CurrentThreadIsRightToLeft()
        {
            return (ThreadIsRightToLeft(Thread.CurrentThread));
        }

        public static bool ThreadIsRightToLeft(Thread thread)
        {
            // Uses CurrentUICulture, not CurrentCulture, so direction follows the display language
            // rather than the formatting culture.
            return thread.CurrentUICulture.TextInfo.IsRightToLeft;
        }

        /// <summary>
        /// Removes from the string anything extra added by the Formatting utilities for the purposes of displaying.
        /// </summary>
        /// <param name="formattedText"></param>
        /// <returns></returns>
        public static string GetRawNumberText(string formattedText)
        {
            if (String.IsNullOrEmpty(formattedText))
                return formattedText;

            StringBuilder fixedText = new StringBuilder();

            foreach (char c in formattedText)
            {
                // Strips LRE, LRO, PDF and RLM. LRM and RLE are kept; RemoveLtrEmbedding is the
                // method that strips LRM.
                switch (c)
                {
                    case LEFT_TO_RIGHT_EMBEDDING:
                    case LEFT_TO_RIGHT_OVERRIDE:
                        {
                            break;
                        }
                    default:
                        {
                            if (c != POP_DIRECTIONAL_FORMATTING && c != RTL_MARK)
                            {
                                fixedText.Append(c);
                            }

                            break;
                        }
                }
            }

            return fixedText.ToString();
        }

        public static string EmbedEmailAddressLtr(string emailAddress)
        {
            if(String.IsNullOrEmpty(emailAddress) || !CurrentThreadIsRightToLeft())
                return emailAddress;

            StringBuilder emailCharacters = new StringBuilder();

            foreach (char c in emailAddress)
            {
                // Digits are in the set too, so each digit also gets a left-to-right mark.
                // "a.b@c1" becomes a, LRM, ".", b, LRM, "@", c, LRM, "1".
                if (EMAIL_SPECIAL_CHARS.Contains(c))
                {
                    emailCharacters.Append(LTR_MARK).Append(c);
                }
                else
                {
                    emailCharacters.Append(c);
                }
            }

            return emailCharacters.ToString();
        }

        public static string RemoveLtrEmbedding(string originalText)
        {
            StringBuilder returnText = new StringBuilder();

            // Removes every LRM, wherever it came from. A null argument throws
            // ArgumentNullException from Where.
            foreach (char c in originalText.Where(c => !c.Equals(LTR_MARK)))
            {
                returnText.Append(c);
            }

            return returnText.ToString();
        }

        #endregion
    }
}
