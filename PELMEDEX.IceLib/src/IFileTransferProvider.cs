#region Imports
using System;
#endregion

namespace PELMEDEX.IceLib
{
    /// <summary>
    /// Makes the requests that <see cref="FileTransfer"/> downloads files with, so that another
    /// transport can stand in for HTTP.
    /// </summary>
    interface IFileTransferProvider
    {
        /// <summary>
        /// Gets whether a failed download must not fall back to the session's own file transfer.
        /// </summary>
        bool DisableFallbackMechanism { get; }

        /// <summary>
        /// Builds a request for <paramref name="uri"/>; <paramref name="protocolType"/> is the
        /// session endpoint's protocol type.
        /// </summary>
        IDownloadRequest BuildDownloadRequest(string uri, int protocolType);
    }
}
