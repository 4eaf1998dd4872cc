/*
 * Reports whether the current WPF input language is one treated here as having an AltGr key. The
 * language's two-letter ISO name is checked for an exact, case-insensitive match against one list.
 * If that fails, its full culture name is searched for any entry of a second list as a substring.
 * Nothing is cached, so every read of the property queries InputLanguageManager again.
 */
using System;
using System.Windows.Input;

namespace PELMEDEX.Input
{
    static public class InputLanguageHelper
    {
        /// <summary>
        /// Compared with TwoLetterISOLanguageName. The trailing remarks are only labels, and
        /// entries marked "not supported" still produce true.
        /// </summary>
        static private readonly string[] ALT_GR_INPUT_LANGUAGE_ISO_NAMES = new[] { "hr",    // Croatian (Standard)
                                                                                   "cs",    // Czech 
                                                                                   "da",    // Danish (Standard)
                                                                                   "nl",    // Dutch (Standard)
                                                                                   "et",    // Estonian (not supported)
                                                                                   "fi",    // Finnish (Standard)
                                                                                   "fr",    // French (Standard)
                                                                                   "de",    // German (Standard)
                                                                                   "el",    // Greek
                                                                                   "hu",    // Hungarian 
                                                                                   "is",    // Icelandic (not supported)
                                                                                   "ga",    // Irish (not supported)
                                                                                   "it",    // Italian (Standard and 142)
                                                                                   "es",    // Spanish
                                                                                   "lv",    // Latvian (not supported)
                                                                                   "pl",    // Polish (214 as well as Programmers)
                                                                                   "sk",    // Slovakian, Slovak
                                                                                   "sl",    // Slovenian 
                                                                                   "pt",    // Portuguese 
                                                                                   "lt",    // Lithuanian (Programming)
                                                                                   "tr",    // Turkish Q and Turkish F
                                                                                 };

        /// <summary>
        /// Matched as case-insensitive substrings of the culture name. For example, "nb-NO"
        /// contains "NO" and "en-GB" matches itself, while "en-US" matches neither entry.
        /// </summary>
        static private readonly string[] ALT_GR_INPUT_LANGUAGE_CULTURE_NAMES = new[] { "en-GB",
                                                                                       "NO"
                                                                                     };

        static public bool CurrentInputLanguageSupportsAltGr
        {
            get
            {
                // CurrentInputLanguage is a CultureInfo; both its full name and its ISO name are
                // read from it.
                string cultureName = InputLanguageManager.Current.CurrentInputLanguage.Name;
                string isoName = InputLanguageManager.Current.CurrentInputLanguage.TwoLetterISOLanguageName;

                foreach (string iname in ALT_GR_INPUT_LANGUAGE_ISO_NAMES)
                {
                    // Any exact ISO match returns true at once, before the culture-name list is
                    // checked.
                    if (String.Equals(iname, isoName, StringComparison.OrdinalIgnoreCase))
                        return true;
                }

                foreach (string culName in ALT_GR_INPUT_LANGUAGE_CULTURE_NAMES)
                {
                    // IndexOf returning 0 or more means the entry appears somewhere in the name.
                    if (cultureName.IndexOf(culName, StringComparison.OrdinalIgnoreCase) >= 0)
                        return true;
                }

                // Reached only when neither list matched.
                return false;
            }
        }
    }
}
