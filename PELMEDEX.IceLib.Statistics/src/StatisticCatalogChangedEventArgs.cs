/*
 * Carries the outcome of a catalog update as three lists of categories: added, changed and
 * removed. The internal constructor keeps the lists it is given, replacing any null with an empty
 * list, so none of the three properties ever returns null.
 */
namespace PELMEDEX.IceLib.Statistics
{
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;

    using PELMEDEX.IceLib.Internal;

    /// <summary>
    /// Represents the statistic catalog changed event arg.
    /// </summary>
    public class StatisticCatalogChangedEventArgs : EventArgs
    {
        private readonly List<StatisticCategory> _Changed;
        private readonly List<StatisticCategory> _Added;
        private readonly List<StatisticCategory> _Removed;

        internal StatisticCatalogChangedEventArgs(List<StatisticCategory> added, List<StatisticCategory> changed, List<StatisticCategory> removed)
        {
            using (TraceTopics.Statistics.scope())
            {
                try
                {
                    // The caller's lists are stored as they are, not copied, so later changes the
                    // caller makes to them show through the properties.
                    _Changed = changed ?? new List<StatisticCategory>();
                    _Added = added ?? new List<StatisticCategory>();
                    _Removed = removed ?? new List<StatisticCategory>();
                }
                catch (Exception exception)
                {
                    // Logs the failure on the statistics trace topic and rethrows it unchanged.
                    TraceTopics.Statistics.exception(exception);
                    throw;
                }
            }
        }

        /// <summary>
        /// Statistic categories that changed.
        /// </summary>
        public ReadOnlyCollection<StatisticCategory> Changed
        {
            get
            {
                // Wraps the stored list without copying it, so callers cannot add or remove items
                // but see the same list the constructor received.
                return _Changed.AsReadOnly();
            }
        }

        /// <summary>
        /// Statistic categories that were added.
        /// </summary>
        public ReadOnlyCollection<StatisticCategory> Added
        {
            get
            {
                return _Added.AsReadOnly();
            }
        }

        /// <summary>
        /// Statistic categories that were removed.
        /// </summary>
        public ReadOnlyCollection<StatisticCategory> Removed
        {
            get
            {
                return _Removed.AsReadOnly();
            }
        }
    }
}
