/*
 * Tests text and path utilities: unique file names numbered past existing files, string comparison
 * and parsing, right-to-left marking under an Arabic UI culture, culture fallback for language
 * packs, regex helpers, and temporary file creation. Tests that touch disk use a fresh temp folder
 * or file and delete it in finally, and the culture test restores the thread's UI culture the same
 * way.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using PELMEDEX.Globalization;
using PELMEDEX.IO;
using PELMEDEX.Text.RegularExpression;
using Xunit;

namespace PELMEDEX.Tests.Common
{
    public class TextTests
    {
        [Fact]
        public void UniquePathNumbersPastExistingFiles()
        {
            string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(dir);
            try
            {
                string path = Path.Combine(dir, "report.txt");
                // With no file at the path, GetUniquePath returns it unchanged. Once the file
                // exists, a number goes before the extension, giving report1.txt.
                Assert.Equal(path, PathUtilities.GetUniquePath(path));
                File.WriteAllText(path, "");

                // This variant also creates the file, so the next plain call skips past it to
                // report2.
                string placeholder = PathUtilities.GetUniquePathAndCreatePlaceholder(path);
                Assert.Equal(Path.Combine(dir, "report1.txt"), placeholder);
                Assert.True(File.Exists(placeholder));
                Assert.Equal(Path.Combine(dir, "report2.txt"), PathUtilities.GetUniquePath(path));

                string bare = Path.Combine(dir, "notes");
                File.WriteAllText(bare, "");
                File.WriteAllText(bare + "1", "");
                // With no extension, the number goes at the end: notes and notes1 exist, so the
                // result is notes2.
                Assert.Equal(bare + "2", PathUtilities.GetUniquePath(bare));
            }
            finally
            {
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void StringUtilitiesCompareNumbersByValueAndParseNames()
        {
            var names = new[] { "item10", "item9", "Item1" };
            // Digit runs compare by value and letters ignore case, so item9 sorts before item10
            // and Item1 comes first.
            Array.Sort(names, StringUtilities.CompareStringWithNumbers);
            Assert.Equal(new[] { "Item1", "item9", "item10" }, names);

            // Each {n} in the format is matched against the text, and what it captures is keyed by
            // n. Ordering by key gives argument 0, "4", and then argument 1.
            Assert.Equal(new[] { "4", "ann" }, StringUtilities.GetStringFormatArguments("user ann has 4", "user {1} has {0}").OrderBy(p => p.Key).Select(p => p.Value).ToArray());
            // Words split at case changes, and a run of capitals stays one word until the capital
            // that starts the next word, so XML stays whole.
            Assert.Equal("Read XML File", StringUtilities.ParseLocalizedCamelCaseWithAcronyms("ReadXMLFile"));
            Assert.True(StringUtilities.IsEmailAddress("ann@example.com"));
            Assert.False(StringUtilities.IsEmailAddress("ann@"));
            // city gives cities, not citys.
            Assert.Equal("cities", StringUtilities.GetPlural("city"));
            Assert.Equal("a, b", new FormattedString("{0}, {1}", "a", "b").ToString());
        }

        [Fact]
        public void RightToLeftCultureMarksNumbersAndAddresses()
        {
            CultureInfo saved = Thread.CurrentThread.CurrentUICulture;
            try
            {
                // Under a right-to-left UI culture, a left-to-right mark (U+200E) goes before each
                // dot and before the at sign, and RemoveLtrEmbedding strips the marks out again.
                Thread.CurrentThread.CurrentUICulture = new CultureInfo("ar-SA");
                string marked = FormattingUtilities.EmbedEmailAddressLtr("a.b@c");
                Assert.Equal("a\u200E.b\u200E@c", marked);
                Assert.Equal("a.b@c", FormattingUtilities.RemoveLtrEmbedding(marked));
                // GetRawNumberText undoes GetLeftToRightNumberText and gives back the bare digits.
                Assert.Equal("12", FormattingUtilities.GetRawNumberText(FormattingUtilities.GetLeftToRightNumberText("12")));
            }
            finally
            {
                Thread.CurrentThread.CurrentUICulture = saved;
            }

            // Fallback for fr-CA goes from the specific culture to its neutral parent, then to
            // en-US and en.
            Assert.Equal(new[] { "fr-CA", "fr", "en-US", "en" }, CultureUtilities.GetLanguagePackFallbackCultureInfos("fr-CA").Select(c => c.Name).ToArray());
        }

        [Fact]
        public void RegExUtilitiesValidateAndTranslateWildcards()
        {
            Assert.True(RegExUtilities.ValidateText("abc123", "^[a-z]+\\d+$"));
            // An invalid pattern makes ValidateText return false instead of throwing.
            Assert.False(RegExUtilities.ValidateText("abc", "(unclosed"));
            // ? becomes the single any-character . and * becomes .*
            Assert.Equal("a.b.*", RegExUtilities.ReplaceCommandLineWildcards("a?b*"));
            // Script elements and comments are removed, and the other markup stays.
            Assert.Equal("<p>hi</p>", RegExUtilities.CleanHtml("<p>hi</p><script>alert(1)</script><!-- note -->"));
        }

        [Fact]
        public void SafeTempFileNameGivesAnExistingFile()
        {
            string fileName;
            // The returned name points to a file that already exists, so the caller has to delete
            // it.
            Assert.True(PathUtilities.TryGetSafeTempFileName(out fileName));
            try
            {
                Assert.True(File.Exists(fileName));
            }
            finally
            {
                File.Delete(fileName);
            }
        }
    }
}
