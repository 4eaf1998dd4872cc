using System.Security.Authentication;

namespace PELMEDEX.Security
{
    /// <summary>
    ///     <see cref="SslProtocols" /> values for TLS 1.1 and TLS 1.2.
    /// </summary>
    public static class SslProtocolsExtensions
    {
        /// <summary>
        /// Same numbers as in SecurityProtocolTypeExtensions; combine with |.
        /// </summary>
        public const SslProtocols Tls12 = (SslProtocols)3072;
        public const SslProtocols Tls11 = (SslProtocols)768;
    }
}
