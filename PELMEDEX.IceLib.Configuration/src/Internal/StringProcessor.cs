using System;
using System.Text;

namespace PELMEDEX.IceLib.Internal
{
    /// <summary>
    /// Puts secret values (passwords, "Secrets" parameters) into the form they travel in inside
    /// configuration XML and reads them back: the UTF-8 bytes in base64, which holds no XML
    /// markup and no "|" delimiter.
    /// </summary>
    internal class StringProcessor
    {
        /// <summary>
        /// Gives the wire form of a secret value; null gives an empty string.
        /// </summary>
        public string ApplyFormatting(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }
            return Convert.ToBase64String(Encoding.UTF8.GetBytes(value));
        }

        /// <summary>
        /// Reads a secret value back from its wire form.
        /// </summary>
        public string RemoveFormatting(string value)
        {
            if (string.IsNullOrEmpty(value))
            {
                return string.Empty;
            }

            return Encoding.UTF8.GetString(Convert.FromBase64String(value));
        }
    }
}
