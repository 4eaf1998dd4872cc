/*
 * Holds a URI, a key byte array and a timeline XML string, set once by a constructor and then only
 * read; the array reference is handed out as given, so callers share one array.
 */
using System;

namespace PELMEDEX.IceLib.QualityManagement
{
    internal class RecordingUriData
    {
        #region Fields

        readonly Uri _Uri;
        readonly byte[] _KeyBuffer;
        readonly string _TimelineXml;

        #endregion

        #region Constructor

        /// <summary>
        /// Forwards to the three-argument constructor with an empty string, so TimelineXml is not
        /// null through this path.
        /// </summary>
        [Obsolete("Use construct that includes Timeline XML parameter.")]
        internal RecordingUriData(Uri uri, byte[] keyBuffer)
            : this(uri, keyBuffer, string.Empty)
        {
        }

        internal RecordingUriData(Uri uri, byte[] keyBuffer, string timelineXml)
        {
            _Uri = uri;
            _KeyBuffer = keyBuffer;
            _TimelineXml = timelineXml;
        }
        #endregion

        #region Public Properties

        public Uri Uri
        {
            get { return _Uri; }
        }

        public byte[] KeyBuffer
        {
            get { return _KeyBuffer; }
        }

        public string TimelineXml
        {
            get { return _TimelineXml; }
        }
        #endregion
    }
}
