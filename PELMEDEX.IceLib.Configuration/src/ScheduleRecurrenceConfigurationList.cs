namespace PELMEDEX.IceLib.Configuration
{
    /// <summary>
    /// A collection of <see cref="ScheduleRecurrenceConfiguration">ScheduleRecurrenceConfiguration</see> objects.
    /// </summary>
    internal class ScheduleRecurrenceConfigurationList : EditableConfigurationList<ScheduleRecurrenceConfiguration, ScheduleRecurrenceConfiguration.Property>
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="ScheduleRecurrenceConfigurationList">ScheduleRecurrenceConfigurationList</see> class.
        /// </summary>
        /// <param name="configurationManager">The <see cref="ConfigurationManager">ConfigurationManager</see> used to reference the <see cref="PELMEDEX.IceLib.Connection.Session">Session</see>.</param>
        public ScheduleRecurrenceConfigurationList(ConfigurationManager configurationManager)
            : base(configurationManager)
        {
        }

        /// <summary>
        /// Builds each new entry from a fresh ScheduleRecurrenceConfigurationCacheData, so an
        /// object created here exists only locally until the list saves it to the server.
        /// </summary>
        internal override ScheduleRecurrenceConfiguration CreateObjectImpl()
        {
            return Create<ScheduleRecurrenceConfigurationCacheData>();
        }
    }
}
