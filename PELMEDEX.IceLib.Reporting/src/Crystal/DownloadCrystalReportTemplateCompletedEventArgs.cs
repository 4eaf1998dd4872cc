using System;
using System.ComponentModel;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Crystal
{
    /// <summary>
    /// Provides data for the <see cref="CrystalReportsManager.DownloadReportTemplateCompleted"/> event.
    /// </summary>
    internal class DownloadCrystalReportTemplateCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Private Members
        /// <summary>
        /// May be null when the download failed or was cancelled.
        /// </summary>
        private string _TemplateFullPath;
        #endregion

        #region Constructor
        public DownloadCrystalReportTemplateCompletedEventArgs(string reportTemplatePath, Exception error, bool cancelled, object userState) : base(error, cancelled, userState)
        {
            // A path is required only on success; a failed or cancelled download may pass null.
            if (!cancelled && error == null)
            {
                Guard.ArgumentNotNull(reportTemplatePath, "reportTemplatePath");
            }

            _TemplateFullPath = reportTemplatePath;
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// Gets the file path of the downloaded report template file.
        /// </summary>
        /// <remarks>This is the file path of the file on the local file system.</remarks>
        public string TemplateFilePath
        {
            get
            {
                // Throws for an error or cancellation, so a path is returned only for a completed
                // download.
                RaiseExceptionIfNecessary();
                return _TemplateFullPath;
            }
        }

        #endregion
    }
}
