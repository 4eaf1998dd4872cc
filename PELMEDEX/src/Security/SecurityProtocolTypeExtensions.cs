using System.Net;

namespace PELMEDEX.Security
{
    /// <summary>
    ///     <see cref="SecurityProtocolType" /> values that are not named in .NET Framework 4.5.
    /// </summary>
    public static class SecurityProtocolTypeExtensions
    {
        /// <summary>
        /// Flag values combine with |, e.g. Tls12 | Tls11.
        /// </summary>
        public const SecurityProtocolType Tls12 = (SecurityProtocolType)3072;
        public const SecurityProtocolType Tls11 = (SecurityProtocolType)768;
        /// <summary>
        /// Zero sets no protocol flag.
        /// </summary>
        public const SecurityProtocolType SystemDefault = (SecurityProtocolType)0;
    }
}
