/*
 * Holds cached state for one schedule recurrence configuration and defines which of its properties
 * exist. The default constructor seeds the base with a fresh definition dictionary from
 * LazyInitializePropertyCollection. The copy constructor, used by Clone, also carries
 * ParentConfigurationId across. GetWrapperObject exposes the data through a
 * ScheduleRecurrenceConfiguration, and SetParentConfigurationIdForChildObject stores a parent id
 * passed in by callers.
 */
using PELMEDEX.IceLib.Configuration.DataTypes;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace PELMEDEX.IceLib.Configuration
{
    internal class ScheduleRecurrenceConfigurationCacheData : CacheData<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>
    {
        #region Constructors

        /// <summary>
        /// Each construction calls LazyInitializePropertyCollection, which builds a new dictionary.
        /// As a result, instances built this way are handed separate dictionary objects rather than
        /// one shared instance.
        /// </summary>
        public ScheduleRecurrenceConfigurationCacheData()
            : base(LazyInitializePropertyCollection())
        {
        }

        /// <summary>
        /// Used by Clone; copying is left to the base CacheData copy constructor, apart from the parent id.
        /// </summary>
        public ScheduleRecurrenceConfigurationCacheData(ScheduleRecurrenceConfigurationCacheData copy)
            : base(copy)
        {
            // Runs after base(copy) has finished, so the clone ends up with the same parent id as
            // the source, null included.
            ParentConfigurationId = copy.ParentConfigurationId;
        }

        #endregion

        #region Public methods

        public override ScheduleRecurrenceConfiguration GetWrapperObject()
        {
            // Passes this instance to the wrapper, not a clone. Clone is the way to get an
            // independent copy.
            return new ScheduleRecurrenceConfiguration(this);
        }

        public override object Clone()
        {
            // Returns a new instance built by the copy constructor, typed as object, so callers
            // cast it back to ScheduleRecurrenceConfigurationCacheData.
            return new ScheduleRecurrenceConfigurationCacheData(this);
        }

        #endregion

        #region Internal methods

        /// <summary>
        /// Builds a new dictionary on every call. Each key equals the name passed to its
        /// definition; for example, key "StartTime" goes with name "StartTime" and
        /// Property.StartTime. Each definition holds a lambda that creates a
        /// GeneralConfigurationProperty only when invoked. Value types are Collection&lt;Int32&gt;
        /// for Dates and Days, Date for StartDate and EndDate, and Time for the four time
        /// properties. Boolean covers the three flags, Int32 covers Month, and recurrence enums
        /// cover PatternType, RelativeDay and RelativeMonthlyInstance. Of the fifteen entries, only
        /// IsAllDay is ReadOnly.
        /// </summary>
        internal static Dictionary<string, ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>> LazyInitializePropertyCollection()
        {
            // The dictionary uses the default case-sensitive string comparer, so a lookup key must
            // match the spelling here exactly, such as "IsDaySpan" and not "IsDayspan".
            return new Dictionary<string, ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>>()
            {
                { "Dates", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.Dates, "Dates", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, Collection<Int32>>(ScheduleRecurrenceConfiguration.Property.Dates, "Dates"); }, PropertyModifyRestrictionType.None) },
                { "Days", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.Days, "Days", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, Collection<Int32>>(ScheduleRecurrenceConfiguration.Property.Days, "Days"); }, PropertyModifyRestrictionType.None) },
                { "EndDate", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.EndDate, "EndDate", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, Date>(ScheduleRecurrenceConfiguration.Property.EndDate, "EndDate"); }, PropertyModifyRestrictionType.None) },
                { "EndTime", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.EndTime, "EndTime", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, Time>(ScheduleRecurrenceConfiguration.Property.EndTime, "EndTime"); }, PropertyModifyRestrictionType.None) },
                { "IsAllDay", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.IsAllDay, "IsAllDay", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, Boolean>(ScheduleRecurrenceConfiguration.Property.IsAllDay, "IsAllDay"); }, PropertyModifyRestrictionType.ReadOnly) },
                { "IsDaySpan", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.IsDaySpan, "IsDaySpan", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, Boolean>(ScheduleRecurrenceConfiguration.Property.IsDaySpan, "IsDaySpan"); }, PropertyModifyRestrictionType.None) },
                { "IsRelative", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.IsRelative, "IsRelative", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, Boolean>(ScheduleRecurrenceConfiguration.Property.IsRelative, "IsRelative"); }, PropertyModifyRestrictionType.None) },
                { "Month", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.Month, "Month", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, Int32>(ScheduleRecurrenceConfiguration.Property.Month, "Month"); }, PropertyModifyRestrictionType.None) },
                { "PatternType", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.PatternType, "PatternType", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, RecurrencePatternType>(ScheduleRecurrenceConfiguration.Property.PatternType, "PatternType"); }, PropertyModifyRestrictionType.None) },
                { "RelativeDay", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.RelativeDay, "RelativeDay", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, RecurrenceRelativeDayType>(ScheduleRecurrenceConfiguration.Property.RelativeDay, "RelativeDay"); }, PropertyModifyRestrictionType.None) },
                { "RelativeMonthlyInstance", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.RelativeMonthlyInstance, "RelativeMonthlyInstance", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, RecurrenceRelativeMonthlyType>(ScheduleRecurrenceConfiguration.Property.RelativeMonthlyInstance, "RelativeMonthlyInstance"); }, PropertyModifyRestrictionType.None) },
                { "StartDate", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.StartDate, "StartDate", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, Date>(ScheduleRecurrenceConfiguration.Property.StartDate, "StartDate"); }, PropertyModifyRestrictionType.None) },
                { "StartTime", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.StartTime, "StartTime", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, Time>(ScheduleRecurrenceConfiguration.Property.StartTime, "StartTime"); }, PropertyModifyRestrictionType.None) },
                { "WeeklyEndTime", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.WeeklyEndTime, "WeeklyEndTime", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, Time>(ScheduleRecurrenceConfiguration.Property.WeeklyEndTime, "WeeklyEndTime"); }, PropertyModifyRestrictionType.None) },
                { "WeeklyStartTime", new ConfigurationPropertyDefinition<ScheduleRecurrenceConfiguration.Property>(ScheduleRecurrenceConfiguration.Property.WeeklyStartTime, "WeeklyStartTime", () => { return new GeneralConfigurationProperty<ScheduleRecurrenceConfiguration.Property, Time>(ScheduleRecurrenceConfiguration.Property.WeeklyStartTime, "WeeklyStartTime"); }, PropertyModifyRestrictionType.None) }
            };
        }

        /// <summary>
        /// Set through SetParentConfigurationIdForChildObject or copied by the copy constructor; it stays null until a parent id
        /// is supplied.
        /// </summary>
        internal string ParentConfigurationId { get; private set; }

        /// <summary>
        /// Overrides a base hook with a plain assignment. A later call replaces an earlier id, and
        /// null is stored as given.
        /// </summary>
        internal override void SetParentConfigurationIdForChildObject(string parentConfigurationId)
        {
            ParentConfigurationId = parentConfigurationId;
        }

        #endregion
    }
}
