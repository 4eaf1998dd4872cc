namespace PELMEDEX
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.RegularExpressions;

    /// <summary>
    /// Provides extension methods related to manipulating strings in various ways.
    /// </summary>
    public static class StringUtilities
    {
        // MSDN references -
        // "Unicode Regular Expressions", [http://www.unicode.org/reports/tr18/][http://www.unicode.org/reports/tr18/]
        // "Unicode Regular Expressions Amendment 10", [http://www.unicode.org/reports/tr18/tr18-10.html][http://www.unicode.org/reports/tr18/tr18-10.html]
        // "Matching Entire Unicode Scripts", [http://www.regular-expressions.info/unicode.html][http://www.regular-expressions.info/unicode.html]
        // "Supported Unicode General Categories", [http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpguide/html/cpconcharacterclasses#supported_unicode_general_categories][http://msdn.microsoft.com/library/default.asp?url=/library/en-us/cpguide/html/cpconcharacterclasses#supported_unicode_general_categories]

        #region Constants
        private static readonly Dictionary<char, char> FullToHalfWidth = new Dictionary<char, char>()
            {
                {'０', '0'},
                {'１', '1'},
                {'２', '2'},
                {'３', '3'},
                {'４', '4'},
                {'５', '5'},
                {'６', '6'},
                {'７', '7'},
                {'８', '8'},
                {'９', '9'}
            };
        #endregion

        #region Constant Fields

        /// <summary>
        /// The email address regex pattern with the named group "address".
        /// </summary>
        public const string EmailAddressPattern =
            @"
            (?<address>
            (?<=<)EX:[^>]+(?=>)  # If it is an exchange address, don't try to verify - allow all characters.  Must be between '<>'.
            |
            (?:SMTP:)?[\p{L}0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[\p{L}0-9!#$%&'*+/=?^_`{|}~-]+)* # First portion.
            @
            (?:[\p{L}0-9](?:[\p{L}0-9-]*[\p{L}0-9])?\.)+  # Host.
            [\p{L}0-9](?:[\p{L}0-9-]*[\p{L}0-9])?)        # Domain.
            ";

        /// <summary>
        /// The email name regex pattern with the named group "name".
        /// </summary>
        public const string EmailNamePattern = @"(?<name>[^<>;@'""]+?)";
        #endregion

        #region Static Properties
        /// <summary>
        /// Anchored, so only ASCII-style digit runs match; signs, decimal points and empty strings
        /// do not. Note that \d also matches Unicode decimal digits.
        /// </summary>
        private static Regex m_IsNumeric =
            new Regex(
                @"^\d+$",
                RegexOptions.Compiled);
        /// <summary>
        /// Not anchored and case-sensitive, so any text containing "true" or "false" matches, such
        /// as "untrue", while "True" does not.
        /// </summary>
        private static Regex m_IsBoolean =
            new Regex(
                @"true|false",
                RegexOptions.None);

        // This pattern really comes from RFC2822, section 3.2.3 - [http://rfc.net/rfc2822.html][http://rfc.net/rfc2822.html]
        private static Regex _IsEmailAddress = 
            new Regex(
                @"^\s*
            (?<address>
            (?<=<)EX:[^>]+(?=>)  # If it is an exchange address, don't try to verify - allow all characters.  Must be between '<>'.
            |
            (?:SMTP:)?[\p{L}0-9!#$%&'*+/=?^_`{|}~-]+(?:\.[\p{L}0-9!#$%&'*+/=?^_`{|}~-]+)* # First portion.
            @
            (?:[\p{L}0-9](?:[\p{L}0-9-]*[\p{L}0-9])?\.)+  # Host.
            [\p{L}0-9](?:[\p{L}0-9-]*[\p{L}0-9])?)        # Domain.
            \s*$",
                RegexOptions.IgnoreCase |
                RegexOptions.Compiled |
                RegexOptions.IgnorePatternWhitespace);

        #endregion

        #region Static Methods
        #region Public

        /// <summary>
        /// Determines whether the specified string contains a numeric value.
        /// </summary>
        /// <param name="text">String to check for a numeric value.</param>
        /// <returns>
        /// <c>true</c> if the specified string contains a numeric value; otherwise, <c>false</c>.
        /// </returns>
        /// <exception cref="ArgumentNullException"><paramref name="text">text</paramref> is null.</exception>
        public static bool IsNumeric(string text)
        {
            Guard.ArgumentNotNull(
                text,
                "text");

            return m_IsNumeric.IsMatch(text);
        }

        /// <summary>
        /// Determines whether the specified string is a boolean expression.
        /// </summary>
        /// <param name="text">String to check.</param>
        /// <returns><c>true</c> if the specified string is a boolean expression; otherwise, <c>false</c>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="text">text</paramref> is null.</exception>
        public static bool IsBoolean(string text)
        {
            Guard.ArgumentNotNull(
                text,
                "text");

            return m_IsBoolean.IsMatch(text);
        }

        /// <summary>
        /// Determines whether the specified email address is a valid email address.
        /// </summary>
        /// <param name="emailAddress">The email address.</param>
        /// <returns>
        /// 	<c>true</c> if the specified email address is a valid email address; otherwise, <c>false</c>.
        /// </returns>
        public static bool IsEmailAddress(string emailAddress)
        {
            if (String.IsNullOrEmpty(emailAddress))
            {
                return false;
            }

            // The pattern trims surrounding whitespace and ignores case. An "EX:" address only
            // matches when preceded by '<', which the ^\s* anchor rules out for input that starts
            // with it.
            return _IsEmailAddress.IsMatch(emailAddress);
        }

        /// <summary>
        /// Takes a text string, like "RecordingDeviceOptions", and separates the
        /// words, as in "Recording Device Options".
        /// 
        /// If your text string has acronyms in it, use ParseLocalizedCamelCaseWithAcronyms
        /// instead to parse the acronyms correctly.
        /// </summary>
        /// <param name="text">The text to parse.</param>
        /// <returns>A copy of <paramref name="text"/>, with spaces inserted as needed.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="text">text</paramref> is null.</exception>
        [Obsolete("Use ParseLocalizedCamelCaseWithAcronyms instead.  ParsePascalCase does not support acronyms or localized strings.")]
        public static string ParsePascalCase(string text)
        {
            Guard.ArgumentNotNull(
                text,
                "text");

            return ParsePascalCase(text, " ");
        }

        /// <summary>
        /// Takes a text string, like "RecordingDeviceOptions", and separates the
        /// words, as in "Recording Device Options".
        /// 
        /// If your text string has acronyms in it, use ParseLocalizedCamelCaseWithAcronyms
        /// instead to parse the acronyms correctly.
        /// </summary>
        /// <param name="text">The text to parse.</param>
        /// <param name="separator">The text to use to separate words.</param>
        /// <returns>A copy of <paramref name="text"/>, with spaces inserted as needed.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="text">text</paramref> is null.</exception>
        [Obsolete("Use ParseLocalizedCamelCaseWithAcronyms instead.  ParsePascalCase does not support acronyms or localized strings.")]
        public static string ParsePascalCase(string text, string separator)
        {
            Guard.ArgumentNotNull(
                text,
                "text");
            Guard.ArgumentNotNull(
                separator,
                "separator");

            RegexOptions options = RegexOptions.None;
            // The first assignment is overwritten, so the options are always Compiled.
            options = RegexOptions.Compiled;

            // Split up an upper case character that's after a lowercase character.
            // For example, 'FooBARFoo' becomes 'Foo BARFoo'.
            return Regex.Replace(text, @"(?<=[a-z])(?=[A-Z])", separator, options).Trim();
        }

        /// <summary>
        /// Determine if ch is one of the types specified by characterTypes.
        /// </summary>
        /// <param name="ch">The character to examine.</param>
        /// <param name="characterTypes">The character types to check against.</param>
        /// <returns>True if ch is of one of the types specified by characterTypes.  False otheriwise.</returns>
        public static bool IsCharacterType(Char ch, CharacterTypes characterTypes)
        {
            // return false early if necessary
            if (characterTypes == CharacterTypes.None)
            {
                return false;
            }

            // Each type is checked in turn and the first match returns true, so a character is in
            // the set if it belongs to any flagged type.
            if ((characterTypes & CharacterTypes.Digit) != 0 && Char.IsDigit(ch))
            {
                return true;
            }

            if ((characterTypes & CharacterTypes.Whitespace) != 0 && Char.IsWhiteSpace(ch))
            {
                return true;
            }

            if ((characterTypes & CharacterTypes.Punctuation) != 0 && Char.IsPunctuation(ch))
            {
                return true;
            }

            if ((characterTypes & CharacterTypes.Symbol) != 0 && Char.IsSymbol(ch))
            {
                return true;
            }

            if ((characterTypes & CharacterTypes.Lower) != 0 && Char.IsLower(ch))
            {
                return true;
            }

            if ((characterTypes & CharacterTypes.Upper) != 0 && Char.IsUpper(ch))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Takes a text string, like "RecordingDeviceOptions", and separates the
        /// words, as in "Recording Device Options".  Separates words in a way that is
        /// localizable.
        /// 
        /// The string can contain acronyms. (e.g. MyACRONYM becomes My Acronym.)
        /// Numbers within a string are considered part of the same camel cased word. (e.g. MyIP4Address becomes My IP4 Address.)
        /// d:name and n:name parameters are considered part of the same camel cased
        /// word as the name parameter. For example, d:name is considered to be the
        /// same word as name, not a separate concept. (e.g. d:SomeName becomes D:Some Name)
        /// </summary>
        /// <param name="camelCaseString">The text to parse.</param>
        /// <returns>A copy of <paramref name="camelCaseString"/>, with spaces inserted as needed.</returns>
        public static string ParseLocalizedCamelCaseWithAcronyms(string camelCaseString)
        {
            return ParseLocalizedCamelCaseWithAcronyms(
                camelCaseString,
                " ");
        }

        /// <summary>
        /// Takes a text string, like "RecordingDeviceOptions", and separates the
        /// words, as in "Recording Device Options".  Separates words in a way that is
        /// localizable.
        /// 
        /// The string can contain acronyms. (e.g. MyACRONYM becomes My Acronym.)
        /// Numbers within a string are considered part of the same camel cased word. (e.g. MyIP4Address becomes My IP4 Address.)
        /// d:name and n:name parameters are considered part of the same camel cased
        /// word as the name parameter. For example, d:name is considered to be the
        /// same word as name, not a separate concept. (e.g. d:SomeName becomes D:Some Name)
        /// </summary>
        /// <param name="camelCaseString">The text to parse.</param>
        /// <param name="separator">The text to use to separate words.</param>
        /// <returns>A copy of <paramref name="camelCaseString"/>, with spaces inserted as needed.</returns>
        public static string ParseLocalizedCamelCaseWithAcronyms(string camelCaseString, string separator)
        {
            return ParseLocalizedCamelCaseWithAcronyms(
                camelCaseString,
                separator,
                StringUtilities.CharacterTypes.Upper,
                StringUtilities.CharacterTypes.None);
        }

        /// <summary>
        /// Takes a text string, like "RecordingDeviceOptions", and separates the
        /// words, as in "Recording Device Options".  Separates words in a way that is
        /// localizable.
        /// </summary>
        /// <remarks>
        /// The string can contain acronyms. (e.g. MyACRONYM becomes My Acronym.)
        /// Numbers within a string are considered part of the same camel cased word. (e.g. MyIP4Address becomes My IP4 Address.)
        /// d:name and n:name parameters are considered part of the same camel cased
        /// word as the name parameter. For example, d:name is considered to be the
        /// same word as name, not a separate concept. (e.g. d:SomeName becomes D:Some Name)
        /// </remarks>
        /// <param name="camelCaseString">The text to parse.</param>
        /// <param name="separator">The text to use to separate words.</param>
        /// <param name="treatAsUpperCaseWhenParsing">The character types that start a new word.</param>
        /// <param name="ignoreWhenConcatenating">The character types that are left out of the result.</param>
        /// <returns>A copy of <paramref name="camelCaseString"/>, with spaces inserted as needed.</returns>
        public static string ParseLocalizedCamelCaseWithAcronyms(string camelCaseString, string separator, CharacterTypes treatAsUpperCaseWhenParsing, CharacterTypes ignoreWhenConcatenating)
        {
            if (String.IsNullOrEmpty(camelCaseString))
            {
                return camelCaseString;
            }

            // Returns early only when nothing would change: no characters are being dropped and
            // either there is no separator or there is only one character.
            if (ignoreWhenConcatenating == CharacterTypes.None)
            {
                if (String.IsNullOrEmpty(separator) || camelCaseString.Length == 1)
                {
                    return camelCaseString;
                }
            }

            StringBuilder builtString = new StringBuilder();

            char[] chars = camelCaseString.ToCharArray();

            char currentChar;
            // The loop looks one character ahead. previousChar holds the lookahead and currentChar
            // the one being emitted, so the last character is appended after the loop.
            char previousChar = chars[0];
            bool previousWasNeedsSeparator = IsCharacterType(previousChar, treatAsUpperCaseWhenParsing);
            bool currentNeedsSeparator = previousWasNeedsSeparator;
            bool wasIgnored;
            bool currentIsIgnored = IsCharacterType(previousChar, ignoreWhenConcatenating);

            int chars_length = chars.Length - 1;
            bool previousDidntHaveTrailingSeparator = false;
            // Runs Length - 1 times; each pass decides whether to put a separator around
            // currentChar based on the transition to the next character.
            for (int i = 0; i < chars_length; i++)
            {
                currentChar = previousChar;

                previousWasNeedsSeparator = currentNeedsSeparator;

                previousChar = chars[i + 1];

                currentNeedsSeparator = IsCharacterType(previousChar, treatAsUpperCaseWhenParsing);

                wasIgnored = currentIsIgnored;
                currentIsIgnored = IsCharacterType(previousChar, ignoreWhenConcatenating);

                // Case 1
                if (!previousWasNeedsSeparator && currentNeedsSeparator != false)
                {
                    if (!wasIgnored)
                    {
                        builtString.Append(currentChar);
                        previousDidntHaveTrailingSeparator = true;
                    }

                    if (previousDidntHaveTrailingSeparator)
                    {
                        builtString.Append(separator);
                        previousDidntHaveTrailingSeparator = false;
                    }
                }
                // Case 2
                else if (previousWasNeedsSeparator && currentNeedsSeparator == false)
                {
                    // The flag stops two separators in a row, since Case 1 may already have
                    // written one after the previous character.
                    if (previousDidntHaveTrailingSeparator) //Need to insert the separator.
                    {
                        builtString.Append(separator);
                        previousDidntHaveTrailingSeparator = false;
                    }

                    if (!wasIgnored)
                    {
                        builtString.Append(currentChar);
                        previousDidntHaveTrailingSeparator = true;
                    }
                }
                // Case 3
                else if (!wasIgnored)
                {
                    builtString.Append(currentChar);
                    previousDidntHaveTrailingSeparator = true;
                }
                else if (previousDidntHaveTrailingSeparator)
                {
                    // When an ignored character follows a word-start character, a separator still
                    // marks the word boundary so that dropping the character doesn't merge two
                    // words.
                    if (previousWasNeedsSeparator && !currentIsIgnored)
                    {
                        builtString.Append(separator);
                        previousDidntHaveTrailingSeparator = false;
                    }
                }
            }

            // Flushes the lookahead character, which the loop never appends.
            if (!currentIsIgnored)
            {
                builtString.Append(previousChar);
            }

            return builtString.ToString();
        }

        /// <summary>
        /// Returns a plural of the string.  If the string ends in an 's', 'es' will
        /// be added to the end.  If it ends in a 'y', the y is chopped off and replaced
        /// with 'ies'.  Otherwise an 's' is added to the end.
        /// </summary>
        /// <param name="text">The string to pluralize.</param>
        /// <returns>A pluralized copy of <paramref name="text"/>.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="text">text</paramref> is null.</exception>
        public static string GetPlural(string text)
        {
            Guard.ArgumentNotNull(
                text,
                "text");

            string result = text;

            // The suffix checks are case-sensitive, so "BUS" gets "s" and not "es".
            if (result.EndsWith("s"))
            {
                result += "es";
            }
            else if (result.EndsWith("y"))
            {
                result = result.Substring(
                    0,
                    result.Length - 1) +
                    "ies";
            }
            else
            {
                result += "s";
            }

            return result;
        }

        /// <summary>
        /// Converts an array of bytes to a string.
        /// </summary>
        /// <param name="characters">The characters to convert.</param>
        /// <returns>A string created from the characters.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="characters">characters</paramref> is null.</exception>
        public static string UTF8ByteArrayToString(byte[] characters)
        {
            Guard.ArgumentNotNull(
                characters,
                "characters");

            return Encoding.UTF8.GetString(characters);
        }

        /// <summary>
        /// Converts a string to an array of bytes.
        /// </summary>
        /// <param name="text">The string to convert.</param>
        /// <returns>An array of bytes encoded from the string.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="text">text</paramref> is either null or an empty string.</exception>
        public static byte[] StringToUTF8ByteArray(string text)
        {
            Guard.ArgumentNotNullOrEmptyString(
                text,
                "text");

            return Encoding.UTF8.GetBytes(text);
        }

        /// <summary>
        /// Returns whether or not a character is a single byte character.
        /// </summary>
        /// <param name="character">The character to examine.</param>
        /// <returns>True if <paramref name="character"/> only requires one byte, false otherwise.</returns>
        public static bool IsSingleByte(char character)
        {
            Guard.ArgumentNotNull(
                (object) character,
                "character");

            // Tests for a code unit up to 0xFF, a single byte in Latin-1, not a single UTF-8 byte;
            // for example, 'é' (0xE9) counts as single.
            return (character >> 8) <= 0;
        }

        /// <summary>
        /// Returns whether or not the passed in text only requires single bytes.
        /// </summary>
        /// <param name="text">The text to examine.</param>
        /// <returns>True if every character in <paramref name="text"/> only requires a single byte, false otherwise.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="text">text</paramref> is null.</exception>
        public static bool IsSingleByte(string text)
        {
            Guard.ArgumentNotNull(
                text,
                "text");

            foreach (char character in text.ToCharArray())
            {
                if (!IsSingleByte(character))
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Joins together the items in <paramref name="valuesToJoin"/> with the specified separator.
        /// </summary>
        /// <param name="separator">The value to use as a separator.  This value is not included
        /// at the end of the string.</param>
        /// <param name="valuesToJoin">The collection of values to separate out with <paramref name="separator"/>.</param>
        /// <returns>The values in <paramref name="valuesToJoin"/> joined together with
        /// <paramref name="separator"/>.</returns>
        /// <exception cref="ArgumentNullException">Any arguments are null.</exception>
        public static string Join(
            string       separator,
            IEnumerable  valuesToJoin)
        {
            Guard.ArgumentNotNull(
                separator,
                "separator");
            Guard.ArgumentNotNull(
                valuesToJoin,
                "valuesToJoin");

            StringBuilder builder = new StringBuilder();

            foreach (object currentValue in valuesToJoin)
            {
                // Null items become empty strings, so they still take up a slot between
                // separators.
                builder.Append(currentValue ?? string.Empty);
                builder.Append(separator);
            }

            if (builder.Length > 0)
            {
                // Removes the trailing separator. If every item and the separator are empty,
                // nothing is removed and the result is still empty.
                builder.Length -= separator.Length;
            }

            return builder.ToString();
        }

        /// <summary>
        /// Joins together the items in <paramref name="stringsToJoin"/> with ", ".  This is
        /// a convenience overload to allow for joining together strings without specifying a separator.
        /// </summary>
        /// <param name="stringsToJoin">The collection of string values to separate out with ", ".</param>
        /// <returns>The values in <paramref name="stringsToJoin"/> joined together with a ", " separator.</returns>
        /// <exception cref="ArgumentNullException"><paramref name="stringsToJoin"/> is null.</exception>
        public static string Join(IEnumerable<string> stringsToJoin)
        {
            return Join(
                ", ",
                stringsToJoin);
        }

        /// <summary>
        /// Get the string format from a string.  This only works when the string format
        /// does not have any white space in it.
        /// </summary>
        /// <param name="inputString">The input string to fill into the string format to format.</param>
        /// <param name="stringFormat">The string format.</param>
        /// <returns>The populated string format parameters keyed by the position in the string format.</returns>
        public static Dictionary<int, string> GetStringFormatArguments(string inputString, string stringFormat)
        {
            Dictionary<int, string> result = new Dictionary<int, string>();

            foreach (Match match in Regex.Matches(stringFormat, @"\{\d+\}"))
            {
                string number = match.Value.Substring(1, match.Value.Length - 2);

                // Placeholders are swapped for greedy named groups, and the rest of the format is
                // used as a regex. Regex metacharacters in the format are therefore taken as
                // pattern syntax.
                stringFormat = stringFormat.Replace(match.Value, string.Format("(?<arg{0}>(.*))", number));

                // A placeholder that appears twice makes Add throw ArgumentException; Replace has
                // already swapped every copy on the first match.
                result.Add(
                    Convert.ToInt32(number),
                    string.Empty);
            }

            Match value = Regex.Match(inputString, stringFormat);
            List<int> keys = new List<int>(result.Keys);

            List<int> toBeRemoved = new List<int>();

            foreach (int key in keys)
            {
                // A failed match gives empty group values, so every key is removed and the result
                // is empty rather than an exception.
                result[key] = value.Groups[string.Format("arg{0}", key)].Value;

                // Arguments that matched an empty string are dropped along with the ones that
                // didn't match.
                if (result[key].Length == 0)
                {
                    toBeRemoved.Add(key);
                }
            }

            foreach (int key in toBeRemoved)
            {
                result.Remove(key);
            }

            return result;
        }

        /// <summary>
        /// Determines whether the <paramref name="source"/> string contains the
        /// <paramref name="value"/> string, while using the specified
        /// <paramref name="comparison"/> string comparison.
        /// </summary>
        /// <param name="source">The source string.</param>
        /// <param name="value">The value string to search for.</param>
        /// <param name="comparison">The type of string comparison to use.</param>
        /// <returns>Returns <b>true</b> if the <paramref name="source"/> string contains
        /// the <paramref name="value"/> string under <paramref name="comparison"/>.</returns>
        /// <exception cref="ArgumentException"><paramref name="comparison"/> is
        /// not a valid <see cref="StringComparison">StringComparison</see> value.</exception>
        public static bool Contains(this string source, string value, StringComparison comparison)
        {
            // A null source throws NullReferenceException, and an empty value returns true.
            return source.IndexOf(value, comparison) >= 0;
        }

        /// <summary>
        /// Compares the given strings where numbers within the string are considered part of the
        /// string. Strings which have numbers are considered greater than strings which do not
        /// have numbers.
        /// </summary>
        /// <remarks>
        /// For example:
        ///     Alpha     vs. Alpha1   => Alpha < Alpha1
        ///     Alpha1    vs. Beta1    => Alpha < Beta
        ///     Alpha1    vs. Alpha100 => Alpha1 < Alpha100
        ///     Alpha00   vs. Alpha1   => Alpha00 == Alpha1
        ///     00AAA     vs. 01000    => 00AAA > 01000
        ///     28AUG2009 vs. 01OCT2007 => 28AUG2009 > 01OCT2007
        ///     OCT2009   vs. 28AUG2009 => OCT2009 < 28AUG2009
        /// </remarks>
        /// <param name="s1">The first string to compare.</param>
        /// <param name="s2">The second string to compare.</param>
        /// <returns>Less than zero if s1 is less than s2, 0 if s1 and s2 are equal, greater than
        /// zero if s1 is greater than s2</returns>
        public static int CompareStringWithNumbers(string s1, string s2)
        {
            // Null or empty s1 sorts after anything, including another empty string, so
            // Compare("", "") returns 1 rather than 0.
            if (string.IsNullOrEmpty(s1))
            {
                return 1;
            }

            if (string.IsNullOrEmpty(s2))
            {
                return -1;
            }

            int length1 = s1.Length;
            int length2 = s2.Length;
            int i1 = 0;
            int i2 = 0;

            // Each pass takes one run of digits or non-digits from each string and compares them;
            // the first difference decides the result.
            while (i1 < length1 && i2 < length2)
            {
                char c1 = s1[i1];
                char c2 = s2[i2];

                char[] a1 = new char[length1];
                int b1 = 0;

                char[] a2 = new char[length2];
                int b2 = 0;
                char halfWidth;

                // extract the substring of numeric chars in both strings
                do
                {
                    // Full-width digits are mapped to ASCII so that int.TryParse can read them.
                    if (FullToHalfWidth.TryGetValue(c1, out halfWidth))
                    {
                        c1 = halfWidth;
                    }
                    a1[b1++] = c1;
                    i1++;
                    if (i1 >= length1)
                    {
                        break;
                    }
                    c1 = s1[i1];
                }
                while (char.IsDigit(c1) == char.IsDigit(a1[0]));

                do
                {
                    if (FullToHalfWidth.TryGetValue(c2, out halfWidth))
                    {
                        c2 = halfWidth;
                    }
                    a2[b2++] = c2;
                    i2++;
                    if (i2 >= length2)
                    {
                        break;
                    }
                    c2 = s2[i2];
                }
                while (char.IsDigit(c2) == char.IsDigit(a2[0]));

                string numStr1 = new string(a1, 0, b1);
                string numStr2 = new string(a2, 0, b2);

                int comparisonValue;
                // Runs are compared by value only when both are digits; a digit run against a
                // letter run is compared as text, so "00AAA" against "01000" compares "00" to
                // "01".
                if (char.IsDigit(a1[0]) && char.IsDigit(a2[0]))
                {
                    int numValue1;
                    // A failed parse, such as a run too long for int, leaves the value at 0, so
                    // overlong numbers compare equal to each other and to zero.
                    int.TryParse(numStr1, NumberStyles.Any, CultureInfo.CurrentCulture, out numValue1);
                    int numValue2;
                    int.TryParse(numStr2, NumberStyles.Any, CultureInfo.CurrentCulture, out numValue2);
                    comparisonValue = numValue1.CompareTo(numValue2);
                }
                else
                {
                    comparisonValue = string.Compare(numStr1, numStr2, StringComparison.OrdinalIgnoreCase);
                }

                if (comparisonValue != 0)
                {
                    return comparisonValue;
                }
            }

            // With equal runs the longer string sorts later. This can be nonzero even for equal
            // values, so "Alpha00" against "Alpha1" gives 1, not 0.
            return length1 - length2;
        }

        /// <summary>
        /// Removes all control characters from the specified string.
        /// </summary>
        /// <param name="st">The string to strip.</param>
        /// <returns>A copy of <paramref name="st"/> without control characters, or null if
        /// <paramref name="st"/> is null.</returns>
        public static string StripControlCharacters(string st)
        {
            if (st == null)
            {
                return null;
            }

            StringBuilder builder = new StringBuilder(st.Length);

            foreach (char character in st.Where(c => !char.IsControl(c)))
            {
                builder.Append(character);
            }

            return builder.ToString();
        }

        /// <summary>
        /// Truncates the specified string to at most <paramref name="maxLen"/> characters.
        /// </summary>
        /// <param name="st">The string to truncate.</param>
        /// <param name="maxLen">The maximum length of the result.</param>
        /// <returns>The truncated string, or null if <paramref name="st"/> is null.</returns>
        public static string Truncate(string st, int maxLen)
        {
            if (st == null)
            {
                return null;
            }

            // A negative maxLen throws ArgumentOutOfRangeException from Substring.
            return st.Substring(0, st.Length < maxLen ? st.Length : maxLen);
        }

        #endregion // public
        #endregion // static methods

        #region Static Types
        /// <summary>
        /// A string comparator that handles and compares numbers within a string.
        /// </summary>
        /// <remarks>
        /// Strings which have numbers are considered greater than strings which do not
        /// have numbers.
        ///
        /// For example:
        ///     Alpha vs. Alpha1   Alpha < Alpha1
        ///     Alpha1 vs. Beta1    Alpha < Beta
        ///     Alpha1 vs. Alpha100 Alpha1 < Alpha100
        ///     Alpha00 vs. Alpha1   Alpha00 == Alpha1
        ///     00AAA vs. 01000    00AAA > 01000
        ///     28AUG2009 vs. 01OCT2007 28AUG2009 > 01OCT2007
        ///     OCT2009 vs. 28AUG2009 OCT2009 < 28AUG2009
        /// </remarks>
        public class StringWithNumbersComparator : IComparer<string>
        {
            #region IComparer<string> Members
            /// <summary>
            /// Compares s1 to s2 where numbers within the strings are compared together.
            /// </summary>
            /// <param name="s1">The first string to compare.</param>
            /// <param name="s2">The second string to compare.</param>
            /// <returns>The result of the comparison.</returns>
            /// <see cref="StringUtilities.CompareStringWithNumbers">CompareStringWithNumbers</see>
            public int Compare(string s1, string s2)
            {
                return CompareStringWithNumbers(s1, s2);
            }
            #endregion
        }
        #endregion

        #region Types
        /// <summary>
        /// Specifies a set of character types for a character.
        /// </summary>
        [Flags()]
        public enum CharacterTypes
        {
            /// <summary>
            /// No character type.
            /// </summary>
            None          = 0x0000,
            /// <summary>
            /// Category #4 - Nd
            /// Number, Decimal Digit
            /// </summary>
            Digit         = 0x0001,
            /// <summary>
            /// Ll
            /// Letter, Lowercase
            /// </summary>
            Lower         = 0x0002,
            /// <summary>
            /// Category #7 - Pc , Pd , Ps , Pe , Pi , Pf , Po
            /// Punctuation, Connector, Punctuation, Dash, Punctuation, Open, Punctuation, Close, Punctuation, Initial Quote, Punctuation, Final Quote, Punctuation, Other
            /// </summary>
            Punctuation   = 0x0004,
            /// <summary>
            /// Category #10 - Sm , Sc , Sk , So
            /// Symbol, Math, Symbol, Currency, Symbol, Modifier, Symbol, Other
            /// </summary>
            Symbol        = 0x0008,
            /// <summary>
            /// Lu
            /// Letter, Uppercase
            /// </summary>
            Upper         = 0x0010,
            /// <summary>
            /// Category #8 - Zs , Zl , Zp
            /// Separator, Space; Separator, Line; Separator, Paragraph
            /// </summary>
            Whitespace    = 0x0020
        }
        #endregion
    }
}
