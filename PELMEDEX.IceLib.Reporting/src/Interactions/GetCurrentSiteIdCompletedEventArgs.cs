using System;
using System.Linq;
using System.ComponentModel;
using PELMEDEX.IceLib.Connection;
using PELMEDEX.IceLib.Data;
using PELMEDEX.IceLib.Interactions;
using PELMEDEX.IceLib.Internal;

namespace PELMEDEX.IceLib.Reporting.Interactions
{
    /// <summary>
    /// Provides data for the <see cref="ReportingManager.GetCurrentSiteIdCompleted"/> event.
    /// </summary>
    public class GetCurrentSiteIdCompletedEventArgs : AsyncCompletedEventArgs
    {
        #region Attributes
        private readonly int _CurrentSiteId;
        #endregion

        /// <summary>
        /// Initializes the <see cref="GetCurrentSiteIdCompletedEventArgs"/> class.
        /// </summary>
        /// <param name="currentSiteId">The value of the site id.</param>
        /// <param name="error">Any error that occurred while trying to retrieve the 
        /// site id. May be null.</param>
        /// <param name="cancelled">If true, the operation was cancelled.</param>
        /// <param name="userState">The user state object that was initially passed by the caller.</param>
        internal GetCurrentSiteIdCompletedEventArgs(int currentSiteId, Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // The value is stored even when the operation failed or was cancelled, but the SiteId
            // getter never returns it in those cases.
            _CurrentSiteId = currentSiteId;
        }

        #region Properties
        /// <summary>
        /// Returns the current SiteId from the <see cref="GetCurrentSiteIdAsync"/>.
        /// </summary>
        public int SiteId
        {
            get
            {
                // This throws the stored error, or throws because the operation was cancelled,
                // before the value can be read. A failed lookup therefore never shows a default
                // site id of 0 as if it were real.
                RaiseExceptionIfNecessary();
                return _CurrentSiteId;
            }
        }
        #endregion
    }
}
