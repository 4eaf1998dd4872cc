/*
 * Holds the recurrence child query of a schedule query, reading and writing it under a private
 * lock. It also removes ScheduleRecurrences from a property list. Cloning gives the copy its own
 * clone of the recurrence query rather than a shared reference, and a null query stays null.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// Select For a Schedule Query.
    /// </summary>
    public class ScheduleQueryChildrenSettings : QueryChildrenSettings<ScheduleConfiguration.Property>
    {
        /// <summary>
        /// The SelectFor used when selecting ScheduleRecurrences.
        /// </summary>
        public QuerySettings<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property> ScheduleRecurrence
        {
            get
            {
                lock (_SyncRoot)
                {
                    return _ScheduleRecurrences;
                }
            }
            set
            {
                lock (_SyncRoot)
                {
                    _ScheduleRecurrences = value;
                }
            }
        }

        internal override ReadOnlyCollection<ScheduleConfiguration.Property> FilterOutChildObjects(ReadOnlyCollection<ScheduleConfiguration.Property> items)
        {
            var propertiesWithoutRecurrences = new List<ScheduleConfiguration.Property>(items);
            // The input collection is left unchanged. List.Remove drops only the first match, so
            // [DisplayName, ScheduleRecurrences] becomes [DisplayName].
            propertiesWithoutRecurrences.Remove(ScheduleConfiguration.Property.ScheduleRecurrences);

            return propertiesWithoutRecurrences.AsReadOnly();
        }

        private readonly object _SyncRoot = new object();
        private QuerySettings<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property> _ScheduleRecurrences;

        internal ScheduleQueryChildrenSettings(ScheduleQueryChildrenSettings source)
        {
            // The source's getter is read once, so the null check and the Clone call act on the
            // same value.
            var sourceRecurrence = source.ScheduleRecurrence;
            ScheduleRecurrence = sourceRecurrence == null ? null : sourceRecurrence.Clone();
        }

        /// <summary>
        /// Create a new ScheduleQueryChildrenSettings.
        /// </summary>
        public ScheduleQueryChildrenSettings()
        {
        }

        internal override QueryChildrenSettings<ScheduleConfiguration.Property> Clone()
        {
            return new ScheduleQueryChildrenSettings(this);
        }
    }
}
