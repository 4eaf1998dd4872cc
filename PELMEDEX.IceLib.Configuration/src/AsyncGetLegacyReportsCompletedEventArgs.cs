using System;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Custom <see cref="EventArgs" /> class used for handling results from an asynchronous call to <see cref="QueueConfigurationContainer.GetLegacyReports(PELMEDEX.IceLib.Configuration.DataTypes.ConfigurationId)" />.
    /// </summary>
    /// <remarks>Although this class extends the <see cref="EventArgs" /> class, only those properties and
    /// methods documented below are relevant for this class.</remarks>
    internal class AsyncGetLegacyReportsCompletedEventArgs :
        System.ComponentModel.AsyncCompletedEventArgs
    {
        private readonly ReadOnlyCollection<LegacyReport> _Reports;

        /// <summary>
        /// Reports may be null only when the call failed or was cancelled; a successful completion
        /// without a list throws here.
        /// </summary>
        internal AsyncGetLegacyReportsCompletedEventArgs(ReadOnlyCollection<LegacyReport> reports,
            Exception error, bool cancelled, object userState)
            : base(error, cancelled, userState)
        {
            // Verify our parameters.
            if (!cancelled && error == null)
                Guard.ArgumentNotNull(reports, "reports");

            // Save our values.
            _Reports = reports;
        }

        /// <summary>
        /// Gets a list of legacy reports for a queue.
        /// </summary>
        public ReadOnlyCollection<LegacyReport> Reports
        {
            get
            {
                // Rethrows the stored error or signals cancellation before returning, so callers
                // never see a null list from a failed call.
                RaiseExceptionIfNecessary();
                return _Reports;
            }
        }
    }
}
