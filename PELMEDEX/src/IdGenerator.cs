/*
 * Builds a content identifier from a file name. The name without its directory, a random number
 * and the current clock ticks are hashed with SHA-1. That hash is joined by '@' to a hex hash code
 * of a random string.
 */
using System;
using System.IO;
using System.Text;
using System.Globalization;
using System.Security.Cryptography;

namespace PELMEDEX
{
    /// <summary>
    /// Identity Generator class.
    /// </summary>
	public static class IdGenerator
	{
        /// <summary>
        /// Generates a content identifier string.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns></returns>
		public static string GenerateContentIdentifier(string fileName)
		{
            Guard.ArgumentNotNullOrEmptyString(fileName, "fileName");

			fileName = Path.GetFileName(fileName);
			var rand = Randomizer.GenerateRandomNumber();
			var ticks = DateTime.Now.Ticks;

			var encoder = new UnicodeEncoding();
			var src = encoder.GetBytes(fileName + rand + ticks);
			var csp = new SHA1CryptoServiceProvider();
			var hash = csp.ComputeHash(src);

			// BitConverter writes the 20 hash bytes as dash-separated pairs, and removing the
			// dashes leaves 40 hex characters.
			var hashString = BitConverter.ToString(hash).Replace("-", "");
			var hashcode = Randomizer.GenerateRandomString(50, false, false, false).GetHashCode();
			// X8 writes the 32-bit hash code as eight zero-padded uppercase hex digits.
			var hashcodeString = hashcode.ToString("X8");

			return string.Format(CultureInfo.InvariantCulture, "{0}@{1}", hashString, hashcodeString);
		}
	}
}
