#region Imports
using System;
using System.IO;
#endregion

namespace PELMEDEX.IceLib
{
    /// <summary>
    /// A request for downloading a resource.
    /// </summary>
    interface IDownloadRequest
    {
        /// <summary>
        /// Get/Set the Network Method.
        /// </summary>
        string Method { get; set; }

        /// <summary>
        /// Gets/sets the Content length.
        /// </summary>
        long ContentLength { get; set; }

        /// <summary>
        /// Gets/sets the Content/Mime type being transfered.
        /// </summary>
        string ContentType { get; set; }

        /// <summary>
        /// Gets/sets the IfModifiedSince property that will be
        /// sent when this request is executed.
        /// </summary>
        DateTime IfModifiedSince { get; set; }

        /// <summary>
        /// Returns the stream to use when writing the request.
        /// </summary>
        /// <returns>Request stream.</returns>
        Stream GetRequestStream();

        /// <summary>
        /// Gets the server response.
        /// </summary>
        /// <returns>The download Response.</returns>
        IDownloadResponse GetResponse();
    }
}
