#region Imports
using System;
using System.Net;
using System.IO;
#endregion

namespace PELMEDEX.IceLib
{
    /// <summary>
    /// The response to a download request.
    /// </summary>
    interface IDownloadResponse
    {
        /// <summary>
        /// Gets the status code returned by the server.
        /// </summary>
        HttpStatusCode StatusCode { get; }

        /// <summary>
        /// Gets the last modified date of the resource.
        /// </summary>
        DateTime LastModified { get; }

        /// <summary>
        /// Gets the length of the resource being transfered.
        /// </summary>
        long ContentLength { get; }

        /// <summary>
        /// Gets a stream for reading the resource.
        /// </summary>
        /// <returns></returns>
        Stream GetResponseStream();

        /// <summary>
        /// Closes the response stream.
        /// </summary>
        void Close();
    }
}
