using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using PELMEDEX.IO;

namespace PELMEDEX.Globalization
{
    public static class CultureUtilities
    {
        private const string EnglishTwoLetterIsoName = "en";
        private const string EnglishCultureName = "en-US";

        #region API

        /// <summary>
        /// Get the language pack name associated with the specified cultureName
        /// </summary>
        /// <remarks>
        /// Language Pack Name is defined as the full name for a custom or replacement culture; otherwise it's the Name of the culture.
        /// In the case of no match, returns an empty string.
        /// </remarks>
        /// <param name="cultureName">Name of the original culture; cannot be null or empty.</param>
        /// <returns>Name of the best match language pack culture, or an empty string if non available</returns>
        public static string GetLanguagePackIdentifier(string cultureName)
        {
            // culture is null only if no fallback, not even en-US, can be created, and reading
            // Name would then throw.
            CultureInfo culture = GetLanguagePackCultureInfo(cultureName);

            return culture.Name;
        }

        /// <summary>
        /// Get the language pack culture info associated with the specified cultureName
        /// </summary>
        /// <param name="cultureName">Name of the original culture; cannot be null or empty.</param>
        /// <returns>CultureInfo for the best match language pack culture, or null if non available</returns>
        public static CultureInfo GetLanguagePackCultureInfo(string cultureName)
        {
            return GetLanguagePackFallbackCultureInfos(cultureName).FirstOrDefault();
        }

        /// <summary>
        /// Get the language pack culture info associated with the specified cultureName
        /// </summary>
        /// <param name="cultureName">Name of the original culture; cannot be null or empty.</param>
        /// <returns>CultureInfo's for the fall back cultures</returns>
        public static IEnumerable<CultureInfo> GetLanguagePackFallbackCultureInfos(string cultureName)
        {
            // Lazily yields candidates in priority order: the mapped language pack, then the
            // requested culture. Only when no mapping applies do its parent and its neutral
            // culture come next. en-US and en follow last, and each culture appears once. Every
            // enumeration runs the whole sequence again. Examples: "fr-CA" gives fr-CA, fr, en-US,
            // en; "zh-TW" gives zh-Hant, zh-TW, en-US, en; "en-GB" gives en-US, en-GB, en.
            var returnedCultures = new List<CultureInfo>();

            // Check for customized languages, so, if there's any then return it
            string languagePack = GetMappedLanguagePackCultureName(cultureName);

            if (!string.IsNullOrEmpty(languagePack))
            {
                CultureInfo cultureInfoMapped;

                if (IsValidCulture(languagePack, out cultureInfoMapped))
                {
                    yield return cultureInfoMapped;
                    // Adding after the yield is enough, because later duplicate checks only run
                    // once the consumer asks for the next item, which resumes past this Add.
                    returnedCultures.Add(cultureInfoMapped);
                }
            }

            Func<CultureInfo, bool> cultureIsNew = cultureToCheck => returnedCultures.All(existingCulture => !existingCulture.Equals(cultureToCheck));

            // If the user's chosen language is a valid culture
            CultureInfo cultureInfo;

            // A name that cannot be created leaves cultureInfo null, which skips the parent and
            // neutral steps.
            if (IsValidCulture(cultureName, out cultureInfo) && cultureIsNew(cultureInfo))
            {
                yield return cultureInfo;
                returnedCultures.Add(cultureInfo);
            }

            // If the user's chosen language is not a language pack
            // Add the parent culture, for example en-GB's parent is en (English) as a candidate
            if (string.IsNullOrEmpty(languagePack))
            {
                // The parent of a neutral culture is the invariant culture, which is never offered
                // as a language pack.
                if (cultureInfo != null && cultureInfo.Parent != null && !cultureInfo.Parent.Equals(CultureInfo.InvariantCulture) && cultureIsNew(cultureInfo.Parent))
                {
                    yield return cultureInfo.Parent;
                    returnedCultures.Add(cultureInfo.Parent);
                }

                // Check if the CurrentCulture is specific, like en-US (English-United States)
                // Append the language files for the neutral language.
                if (cultureInfo != null && !string.Equals(cultureInfo.TwoLetterISOLanguageName, EnglishTwoLetterIsoName, StringComparison.OrdinalIgnoreCase) && 
                    IsValidCulture(cultureInfo.TwoLetterISOLanguageName, out cultureInfo) && cultureInfo.IsNeutralCulture && cultureIsNew(cultureInfo))
                {
                    yield return cultureInfo;
                    returnedCultures.Add(cultureInfo);
                }
            }

            // Fallback: English (United States), en-US
            if (IsValidCulture(EnglishCultureName, out cultureInfo) && cultureIsNew(cultureInfo))
            {
                yield return cultureInfo;
                returnedCultures.Add(cultureInfo);
            }

            // Last Fallback: neutral English, en
            if (cultureInfo != null && IsValidCulture(cultureInfo.TwoLetterISOLanguageName, out cultureInfo) && cultureIsNew(cultureInfo))
            {
                yield return cultureInfo;
                returnedCultures.Add(cultureInfo);
            }
        }

        public static bool TryGetLanguagePackDerivedFullPath(CultureInfo cultureInfo, string fileName, out string fullPath)
        {
            // GetCallingAssembly gives the assembly that called this method, so the root is that
            // caller's folder. Routing the call through another helper would change which folder
            // is used.
            string rootPath = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);

            return TryGetLanguagePackDerivedFullPath(cultureInfo.Name, rootPath, fileName, out fullPath);
        }

        public static bool TryGetLanguagePackDerivedFullPath(string cultureName, string fileName, out string fullPath)
        {
            string rootPath = Path.GetDirectoryName(Assembly.GetCallingAssembly().Location);

            return TryGetLanguagePackDerivedFullPath(cultureName, rootPath, fileName, out fullPath);
        }

        public static bool TryGetLanguagePackDerivedFullPath(CultureInfo cultureInfo, string rootPath, string fileName, Func<string, bool> pathExistsPredicate, out string fullPath)
        {
            return TryGetLanguagePackDerivedFullPath(cultureInfo.Name, rootPath, fileName, pathExistsPredicate, out fullPath);
        }

        public static bool TryGetLanguagePackDerivedFullPath(string cultureName, string rootPath, string fileName, Func<string, bool> pathExistsPredicate, out string fullPath)
        {
            return TryGetLanguagePackDerivedFullPath(cultureName, rootPath, (root, subCulture) => Path.Combine(root, subCulture.Name), root => Path.Combine(root, fileName), path => pathExistsPredicate(path), out fullPath);
        }

        public static bool TryGetLanguagePackDerivedFullPath(CultureInfo cultureInfo, string rootPath, string fileName, out string fullPath)
        {
            return TryGetLanguagePackDerivedFullPath(cultureInfo.Name, rootPath, fileName, out fullPath);
        }

        public static bool TryGetLanguagePackDerivedFullPath(string cultureName, string rootPath, string fileName, out string fullPath)
        {
            return TryGetLanguagePackDerivedFullPath(cultureName, rootPath, fileName, path => File.Exists(path), out fullPath);
        }

        public static bool TryGetLanguagePackDerivedFullUri(CultureInfo cultureInfo, Uri rootUri, string fileName, Func<Uri, bool> uriExistsPredicate, out Uri fullUri)
        { 
            return TryGetLanguagePackDerivedFullUri(cultureInfo.Name, rootUri, fileName, uriExistsPredicate, out fullUri);          
        }

        public static bool TryGetLanguagePackDerivedFullUri(string cultureName, Uri rootUri, string fileName, Func<Uri, bool> uriExistsPredicate, out Uri fullUri)
        {
            // The trailing "/" makes the culture segment a folder. Without it, resolving fileName
            // against the Uri would replace the culture segment instead of appending to it.
            return TryGetLanguagePackDerivedFullPath(cultureName, rootUri, (root, subCulture) => new Uri(rootUri, subCulture.Name + "/"), root => new Uri(root, fileName), fullPath => uriExistsPredicate(fullPath), out fullUri);
        }

        /// <summary>
        /// Tries root/culture/fileName for each fallback culture in order and returns the first
        /// that exists, then falls back to root/fileName. For "de-AT" that means the de-AT, de,
        /// en-US and en subfolders, then the root itself. On failure fullPath still holds the
        /// root-level candidate, not a default value.
        /// </summary>
        public static bool TryGetLanguagePackDerivedFullPath<TPath>(string originalCultureName,
                                                         TPath root,
                                                         Func<TPath, CultureInfo, TPath> cultureRelativePathCombiner,
                                                         Func<TPath, TPath> fullPathCreator,
                                                         Func<TPath, bool> pathExistsPredicate,
                                                         out TPath fullPath)
        {
            foreach (var cultureInfo in GetLanguagePackFallbackCultureInfos(originalCultureName))
            {
                var cultureRelativePath = cultureRelativePathCombiner(root, cultureInfo);
                fullPath = fullPathCreator(cultureRelativePath);

                if (pathExistsPredicate(fullPath))
                    return true;
            }

            fullPath = fullPathCreator(root);
            return pathExistsPredicate(fullPath);
        }

        #endregion

        #region SupportedCultures

        /// <summary>
        /// Check if the specified languageId is a valid culture, try to get its CultureInfo
        /// </summary>
        /// <param name="languageId">Language ID/Name; cannot be null or empty.</param>
        /// <param name="cultureInfo">The output cultureInfo instance</param>
        /// <returns>True if valid, otherwise false</returns>
        private static bool IsValidCulture(string languageId, out CultureInfo cultureInfo)
        {
            // Any failure, including a null name or an unknown culture, is reported as false with
            // a null culture.
            try
            {
                cultureInfo = new CultureInfo(languageId);

                return true;
            }
            catch
            {
                cultureInfo = null;

                return false;
            }
        }

        /// <summary>
        /// Get the mapped culture name for the specified input languageId
        /// </summary>
        /// <param name="languageCode">Input language code/name, cannot be null or empty</param>
        /// <returns>Non empty result if found, otherwise string.Empty if none</returns>
        private static string GetMappedLanguagePackCultureName(string languageCode)
        {
            // Null is treated like an empty code. Chinese regions collapse onto the script
            // cultures: mainland and Singapore map to zh-Hans, Hong Kong, Taiwan and Macao to
            // zh-Hant.
            languageCode = languageCode ?? string.Empty;

            // 2 Letter ISO-GB 3166 zh-(CN | SG | TW | HK | MO | CHS | CHT)
            if (languageCode.Equals("zh", StringComparison.OrdinalIgnoreCase))
                return "zh-Hans";
            if (languageCode.Equals("zh-CN", StringComparison.OrdinalIgnoreCase))
                return "zh-Hans";
            if (languageCode.Equals("zh-SG", StringComparison.OrdinalIgnoreCase))
                return "zh-Hans";
            if (languageCode.Equals("zh-HK", StringComparison.OrdinalIgnoreCase))
                return "zh-Hant";
            if (languageCode.Equals("zh-TW", StringComparison.OrdinalIgnoreCase))
                return "zh-Hant";
            if (languageCode.Equals("zh-MO", StringComparison.OrdinalIgnoreCase))
                return "zh-Hant";

            // Don't care if en (English)
            if (languageCode.StartsWith(EnglishTwoLetterIsoName, StringComparison.OrdinalIgnoreCase))
                return EnglishCultureName;
            // The prefix test above sends every code beginning with "en", such as "en-GB", to
            // en-US. An empty code does not start with "en" and is caught here.
            if (languageCode.Equals("", StringComparison.OrdinalIgnoreCase))
                return EnglishCultureName;

            // Norewgian no = nb and nb-NO = no, and
            // no = nn and nn-NO = no (not supported?)
            if (languageCode.Equals("no", StringComparison.OrdinalIgnoreCase))
                return "no";
            // "nb", "nn" and their Norway regions all map to the single "no" pack.
            if (languageCode.Equals("nb", StringComparison.OrdinalIgnoreCase))
                return "no";
            if (languageCode.Equals("nn", StringComparison.OrdinalIgnoreCase))
                return "no";
            if (languageCode.Equals("nb-NO", StringComparison.OrdinalIgnoreCase))
                return "no";
            if (languageCode.Equals("nn-NO", StringComparison.OrdinalIgnoreCase))
                return "no";

            // Brazilian Portuguese
            if (languageCode.Equals("pt-BR", StringComparison.OrdinalIgnoreCase))
                return "pt-BR";

            // Serbian
            // sr-Latn-RS format is the new format for the Serbian language
            if (languageCode.StartsWith("sr-Latn-", StringComparison.OrdinalIgnoreCase))
                return "sr";

            // An empty result means no mapping applies, which lets the caller add the parent and
            // neutral cultures.
            return string.Empty;
        }

        
        #endregion
    }
}
